// Extensions (Animator.Reset through FlowTests) and audio entities.
using System;
using System.Collections.Generic;
using System.Globalization;
using DorreMex.Framework.Audio;
using DorreMex.Framework.Audio.New;
using DorreMex.Framework.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test class in the "Engine" collection runs one at a time under xUnit, because Player,
    /// PlayerPrefs and the scene graph are static state they all share.
    /// </summary>
    [Collection("Engine")]
    public class ExtensionsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each one starts from a reset player and
        /// the invariant culture. That culture fixes the "," group separator and "." decimal point
        /// that the expected strings use.
        /// </summary>
        public ExtensionsTests()
        {
            Player.Reset();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ExtensionsFormatNumbersTimesAndMoneyForDisplay()
        {
            // Ten to thirteen take "th" even when they end in 1, 2 or 3, and so do 111 and 112. 21
            // and 101 take "st".
            Assert.Equal("2nd 3rd 4th 11th 12th 13th 21st 101st 111th 112th", string.Join(" ", Array.ConvertAll(
                new[] { 2, 3, 4, 11, 12, 13, 21, 101, 111, 112 }, n => n.ToOrdinalString())));
            // 3725 s is 1 h 2 min 5 s; with true the hours get their own field, and with false
            // they fold into the minutes as 62.
            Assert.Equal("01:02:05", 3725.ToCountdownString(true));
            Assert.Equal("62:05", 3725.ToCountdownString(false));
            // A date one day past the epoch gives 86400 seconds.
            Assert.Equal(86400, new DateTime(1970, 1, 2).ToTimestamp());
            string zone = Environment.GetEnvironmentVariable("TZ");
            // TZ is set to a zone far from UTC and the cache is cleared so TimeZoneInfo rereads
            // it. The check then shows that DateTime.Now.ToTimestamp still lands within a second
            // of the UTC Unix time.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - DateTime.Now.ToTimestamp(), 0, 1);
            }
            finally
            {
                // The zone is put back even if the assertion fails, so later tests in the
                // collection see the original TZ.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
            Assert.Equal("1,234.56 €", 1234.56.ToMoneyString("€", 2, NumberExtensions.CurrencySymbolPosition.SpaceAfter));
            Assert.Equal("$5", 5.ToMoneyString());
            int[] cells = new int[3];
            cells.Populate(7);
            Assert.Equal(new[] { 7, 7, 7 }, cells);
        }

        [Fact]
        public void RemapClampsTheInputAndTruncatesInts()
        {
            // Remap clamps the input to the source range first: 25 becomes 20 and maps to 10, and
            // -3 becomes 10 and maps to 5.
            Assert.Equal(10, 25.0.Remap(10, 20, 5, 10));
            Assert.Equal(5, (-3.0).Remap(10, 20, 5, 10));
            // The output range may run backwards: 0.75 maps to 4 + 0.75 × (0 − 4) = 1.
            Assert.Equal(1, 0.75f.Remap(0, 1, 4, 0));
            // The int overload truncates: 25 gives 10 + 15 × 40 / 140 ≈ 14.29, which becomes 14.
            // The input 400 clamps to 150 and gives 50.
            Assert.Equal(14, 25.Remap(10, 150, 10, 50));
            Assert.Equal(50, 400.Remap(10, 150, 10, 50));
        }

        [Fact]
        public void StringsConvertWithDefaultsAndRoundTrip()
        {
            Assert.Equal(0, "".ToInt());
            Assert.Equal(1.5f, "1.5".ToFloat());
            // Case is ignored when "FALSE" is read, yet "no" is not taken as false.
            Assert.False("FALSE".ToBool());
            Assert.True("no".ToBool());
            // Debinarise gives back an object, so the round trip needs a cast to List<int> before
            // comparing.
            Assert.Equal(new List<int> { 4, 2 }, (List<int>)new List<int> { 4, 2 }.Binarise().Debinarise());
            // Three bytes for two characters means é takes two bytes, as in UTF-8, and FromBytes
            // decodes them back.
            Assert.Equal(3, "né".ToBytes().Length);
            Assert.Equal("né", "né".ToBytes().FromBytes());
            // The range leaves room for the time spent between the two reads of the clock and for
            // truncation to whole seconds.
            Assert.InRange(DateTime.Now.AddSeconds(100).SecondsAfterNow(), 98, 100);
        }

        [Fact]
        public void CullingAddsAndRemovesALayerOnceAndViewportPositionsAreNormalized()
        {
            Camera camera = Scene.Add<Camera>("Camera");
            // NameToLayer gives the layer index, and the shift turns it into the single bit that a
            // culling mask uses.
            int water = 1 << LayerMask.NameToLayer("Water");
            camera.cullingMask = 1;
            camera.AddCulling("Water");
            camera.AddCulling("Water");
            Assert.Equal(1 | water, camera.cullingMask);
            camera.RemoveCulling("Water");
            camera.RemoveCulling("Water");
            Assert.Equal(1, camera.cullingMask);
            // A point straight ahead of a camera in its default pose falls at the middle of the
            // view, so positions come back in 0..1 and not in pixels.
            Assert.True(new Vector2(0.5f, 0.5f) == camera.GetNormalizedScreenPosition(new Vector3(0, 0, 10)));
        }

        [Fact]
        public void TransformsGiveTheirPathMoveChildrenOutAndBackInOrderAndShareALayer()
        {
            Transform root = Scene.Node("Root").transform, box = Scene.Node("Box", root).transform;
            Transform a = Scene.Node("A", box).transform, b = Scene.Node("B", box).transform;
            Scene.Node("Leaf", b);
            // GetPath starts with "/" and joins every name from the top of the hierarchy down to
            // the node.
            Assert.Equal("/Root/Box/B/Leaf", b.GetChild(0).GetPath());

            // DeparentChildren returns the children in sibling order and hands them to Box's
            // parent, Root, not to the scene root.
            Transform[] children = box.DeparentChildren();
            Assert.Equal(new[] { a, b }, children);
            Assert.Same(root, a.parent);
            // Reparent puts the children back in the order given, so B returns to index 1.
            box.Reparent(children);
            Assert.Same(b, box.GetChild(1));

            // SetLayer reaches grandchildren too, as the leaf under B shows.
            box.SetLayer(5);
            Assert.Equal(5, b.GetChild(0).gameObject.layer);
            box.ClearChildren();
            // The children are still counted until a frame passes, because destruction only takes
            // effect at the end of a frame.
            Assert.Equal(2, box.childCount);
            Player.Frame(0.1f);
            Assert.Equal(0, box.childCount);
        }

        [Fact]
        public void EventTriggerListenersAreAddedAndRemovedByEventType()
        {
            EventTrigger trigger = Scene.Add<EventTrigger>("Pad");
            Vector2 down = Vector2.zero;
            int clicks = 0;
            trigger.AddListener(EventTriggerType.PointerDown, e => down = e.position);
            trigger.AddListener(EventTriggerType.PointerClick, e => clicks++);
            trigger.AddListener(EventTriggerType.PointerClick, e => clicks++);

            trigger.OnPointerDown(new PointerEventData { position = new Vector2(3, 4) });
            Assert.True(new Vector2(3, 4) == down);
            trigger.RemoveAllListeners(EventTriggerType.PointerClick);
            trigger.OnPointerClick(new PointerEventData());
            Assert.Equal(0, clicks);
            // After the click listeners are removed, only the pointer-down entry is left in
            // triggers.
            Assert.Single(trigger.triggers);
        }

        [Fact]
        public void DedicatedSoundEntityAscendsFromItsMinimumAndPlainPlaysGoBackToOne()
        {
            SoundManager manager = Scene.Add<SoundManager>("Sound");
            DedicatedSoundEntity steps = Scene.Add<DedicatedSoundEntity>("Steps");
            steps.m_PitchMethod = DedicatedSoundEntity.PitchMethod.Ascending;
            steps.m_MinPitch = 1;
            steps.m_StepPitch = 0.25f;
            AudioClip clip = AudioClip.Create("Step", 4410, 1, 44100, false);
            // The frame lets SoundManager build its audio sources; the entity's source is the
            // manager's second AudioSource.
            Player.Frame(0.1f);
            AudioSource source = manager.GetComponents<AudioSource>()[1];

            // Ascending pitch steps before each play: after a reset to 1, two plays give 1.25 and
            // then 1.5. A plain play, with false, drops the pitch back to 1, so the next ascending
            // play gives 1.25 again.
            steps.ResetPitch();
            steps.PlaySound(clip);
            steps.PlaySound(clip);
            Assert.Equal(1.5f, source.pitch);
            steps.PlaySound(clip, false);
            steps.PlaySound(clip);
            Assert.Equal(1.25f, source.pitch);
            steps.m_PitchMethod = DedicatedSoundEntity.PitchMethod.Classic;
            // Under Classic, ResetPitch leaves the pitch at 1.
            steps.ResetPitch();
            Assert.Equal(1, source.pitch);
        }

        [Fact]
        public void ExtendedAudioClipKeepsOneDedicatedSourceWithItsPitchAndVolume()
        {
            SoundManager manager = Scene.Add<SoundManager>("Sound");
            ExtendedAudioClip sound = new ExtendedAudioClip
            {
                m_Clip = AudioClip.Create("Coin", 4410, 1, 44100, false),
                m_UseDedicatedSource = true,
                m_Volume = 0.5f,
                m_PitchMethod = ExtendedAudioClip.PitchMethod.Ascending,
                m_BasePitch = 1,
                m_MaxPitch = 2,
                m_StepPitch = 0.5f
            };
            // Starting from base 1 with step 0.5, the first play gives 1.5 and the second reaches
            // the maximum of 2. The third stays at 2 because the pitch is capped.
            sound.PlaySound();
            List<AudioSource> sources = manager.GetAudioSources(SoundManager.AudioType.FX);
            Assert.Equal(1.5f, sources[1].pitch);
            sound.PlaySound();
            sound.PlaySound();
            // Only two FX sources exist after three plays, so the dedicated source is made once
            // and reused, and it keeps the clip's volume.
            Assert.Equal(2, sources.Count);
            Assert.Equal(2, sources[1].pitch);
            Assert.Equal(0.5f, sources[1].volume);
            sound.m_PitchMethod = ExtendedAudioClip.PitchMethod.Classic;
            // Switching to Classic puts the pitch back at the base of 1.
            sound.PlaySound();
            Assert.Equal(1, sources[1].pitch);
        }
    }
}
