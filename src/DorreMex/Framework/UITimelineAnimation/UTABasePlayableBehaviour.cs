using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Each frame turns the clip's linear progress (time over duration) into ComputeProgress's
    /// value and applies it.
    /// </summary>
    public abstract class UTABasePlayableBehaviour : PlayableBehaviour
    {
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            double duration = playable.GetDuration();
            float progress = duration > 0 ? Mathf.Clamp01((float)(playable.GetTime() / duration)) : 1f;
            Apply(ComputeProgress(progress));
        }

        protected virtual float ComputeProgress(float baseProgress)
        {
            return baseProgress;
        }

        protected abstract void Apply(float progress);
    }
}
