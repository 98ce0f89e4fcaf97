/*
 * A timeline track for UTAEvent clips. When its mixer is built, it resets each clip's length to
 * its asset's duration, which is 0.2 s for UTAEvent, undoing any stretching.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    [TrackClipType(typeof(UTAEvent))]
    [TrackColor(0.7294118f, 0.75686276f, 0.16862746f)]
    public class UTAEventTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach(var clip in GetClips())
            {
                if (clip.asset != null)
                    clip.duration = clip.clipAssetDuration;
            }
            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
    
}
