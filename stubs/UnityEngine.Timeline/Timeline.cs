// Stand-in for Unity's UnityEngine.Timeline (tracks, clips, track attributes), written from their callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        /// <summary>
        /// The clip type is discarded, whereas Timeline uses it to decide which clip assets the
        /// track accepts.
        /// </summary>
        public TrackClipTypeAttribute(Type clipClass)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
        }
    }

    public class TimelineClip
    {
        public Object asset { get; set; }

        public double duration { get; set; }

        public double clipAssetDuration => asset is PlayableAsset playableAsset ? playableAsset.duration : double.MaxValue;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => m_Clips;

        /// <summary>A new clip takes its asset's length, or 5 s when the asset has none.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>() };
            clip.duration = clip.clipAssetDuration < double.MaxValue ? clip.clipAssetDuration : 5;
            m_Clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => new Playable(new PlayableNode());

        public sealed override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => default;
    }

    public class PlayableTrack : TrackAsset
    {
    }

    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks;

        public T CreateTrack<T>() where T : TrackAsset
        {
            T track = ScriptableObject.CreateInstance<T>();
            m_Tracks.Add(track);
            return track;
        }

        /// <summary>
        /// This gives an empty Playable, whereas Unity's TimelineAsset builds the playable graph of
        /// its tracks here, so nothing in this stub plays a timeline.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => default;
    }
}
