/*
 * Tests the timeline animation clips: event clips with their track and the director that holds
 * their events, a translation clip, and a track that snaps clip lengths. Behaviours are driven
 * directly, by building playables on empty graphs and calling the frame and play callbacks with
 * hand-made FrameData.
 */
using DorreMex.Framework.UITimelineAnimation;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class UTATests
    {
        /// <summary>
        /// A default FrameData has the Evaluate type, so only this instance counts as playback.
        /// </summary>
        private static readonly FrameData s_Playback = new FrameData { evaluationType = FrameData.EvaluationType.Playback };

        // Drives a clip playable as Timeline does: the clip's length, then a frame at the given time.
        private static void Frame<T>(Playable playable, double duration, double time) where T : PlayableBehaviour, new()
        {
            playable.SetDuration(duration);
            playable.SetTime(time);
            ((ScriptPlayable<T>)playable).GetBehaviour().ProcessFrame(playable, s_Playback, null);
        }

        [Fact]
        public void EventClipBuiltTwiceKeepsOneEventThatFiresOnPlaybackOnly()
        {
            Player.Reset();
            var owner = new GameObject("Owner");
            owner.AddComponent<UTADirector>();
            var track = ScriptableObject.CreateInstance<UTAEventTrack>();
            var clip = track.CreateClip<UTAEvent>();
            var eventClip = (UTAEvent)clip.asset;

            // Building the clip a second time keeps its UUID and the event the director holds for
            // it, so both behaviours share one event.
            var first = ((ScriptPlayable<UTAEventBehaviour>)eventClip.CreatePlayable(new PlayableGraph(), owner)).GetBehaviour();
            string id = eventClip.m_EventUUID;
            Playable playable = eventClip.CreatePlayable(new PlayableGraph(), owner);
            var second = ((ScriptPlayable<UTAEventBehaviour>)playable).GetBehaviour();
            Assert.Equal(id, eventClip.m_EventUUID);
            Assert.Same(first.m_Event, second.m_Event);

            int fired = 0;
            second.m_Event.AddListener(() => fired++);
            // A play call with non-playback FrameData raises nothing; only the Playback call fires
            // the event.
            second.OnBehaviourPlay(playable, new FrameData());
            Assert.Equal(0, fired);
            second.OnBehaviourPlay(playable, s_Playback);
            Assert.Equal(1, fired);

            clip.duration = 3;
            // Building the mixer resets the event clip to 0.2 s, whatever length it was given.
            track.CreateTrackMixer(new PlayableGraph(), owner, 1);
            Assert.Equal(0.2, clip.duration);
            ((UTAEvent)track.CreateClip<UTAEvent>().asset).OnDestroy();
        }

        [Fact]
        public void DuplicatedEventClipGetsAnEventOfItsOwn()
        {
            Player.Reset();
            var owner = new GameObject("Owner");
            var director = owner.AddComponent<UTADirector>();
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            owner.AddComponent<PlayableDirector>().playableAsset = timeline;
            var track = timeline.CreateTrack<UTAEventTrack>();
            var original = (UTAEvent)track.CreateClip<UTAEvent>().asset;
            var copy = (UTAEvent)track.CreateClip<UTAEvent>().asset;
            original.CreatePlayable(new PlayableGraph(), owner);
            // The copy is given the original's UUID, as a duplicate would carry it. Building it
            // must detect the clash, take a new UUID and get a separate event from the director.
            copy.m_EventUUID = original.m_EventUUID;

            copy.CreatePlayable(new PlayableGraph(), owner);

            Assert.NotEqual(original.m_EventUUID, copy.m_EventUUID);
            Assert.NotSame(director.GetEvent(original.m_EventUUID), director.GetEvent(copy.m_EventUUID));
        }

        [Fact]
        public void FromToTranslationFollowsItsCurveAndEndsAtItsDestination()
        {
            Player.Reset();
            var owner = new GameObject("Panel", typeof(RectTransform));
            var clip = ScriptableObject.CreateInstance<FromToTranslation>();
            clip.m_To = new Vector2(100, -50);
            clip.m_Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 1));
            Playable playable = clip.CreatePlayable(new PlayableGraph(), owner);
            var target = owner.GetComponent<RectTransform>();

            // At time 1 of 2 the curve is sampled at 0.5, which gives 0.8. The panel is therefore
            // 80% of the way from the origin: 100*0.8 = 80 and -50*0.8 = -40.
            Frame<UTATranslationBehaviour>(playable, 2, 1);
            Assert.Equal(80, target.anchoredPosition.x, 3);
            Assert.Equal(-40, target.anchoredPosition.y, 3);
            // At the clip's end the curve reaches 1 and the panel sits exactly on m_To.
            Frame<UTATranslationBehaviour>(playable, 2, 2);
            Assert.Equal(100, target.anchoredPosition.x, 3);
            Assert.Equal(-50, target.anchoredPosition.y, 3);
        }

        [Fact]
        public void PlayableTrackSnapsOnlyOtherAnimationClipsToTheirLength()
        {
            Player.Reset();
            var track = ScriptableObject.CreateInstance<UTAPlayableTrack>();
            var other = track.CreateClip<OtherAnimation>();
            var scale = track.CreateClip<Scale>();
            ((OtherAnimation)other.asset).m_Length = 0.7f;
            other.duration = scale.duration = 3;

            // Creating the mixer trims the OtherAnimation clip to its m_Length of 0.7 but leaves
            // the Scale clip at its set 3.
            track.CreateTrackMixer(new PlayableGraph(), new GameObject("Owner"), 2);

            Assert.Equal(0.7, other.duration, 5);
            Assert.Equal(3, scale.duration);
        }
    }
}
