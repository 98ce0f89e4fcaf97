/*
 * A playable track that accepts the listed UTA clip types. Building its mixer pins OtherAnimation
 * clips to their asset durations and leaves the other clips' lengths as edited.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    [TrackClipType(typeof(FromToTranslation))]
    [TrackClipType(typeof(OtherAnimation))]
    [TrackClipType(typeof(OutOfScreenTranslation))]
    [TrackClipType(typeof(Scale))]
    [TrackClipType(typeof(Fill))]
    [TrackClipType(typeof(AlphaFading))]
    [TrackClipType(typeof(MaterialColor))]
    public class UTAPlayableTrack : PlayableTrack
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {

            foreach (var clip in GetClips())
            {
                if (clip.asset != null)
                {
                    // Throws InvalidCastException if a clip asset does not implement IUTAClip.
                    var customClip = (IUTAClip)clip.asset;
                    // True when the asset's type is OtherAnimation or a type it derives from; a
                    // subclass of OtherAnimation would not match.
                    if (clip.asset.GetType().IsAssignableFrom(typeof(OtherAnimation)))
                    {
                        clip.duration = clip.clipAssetDuration;
                    }
                }
            }
            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
}
