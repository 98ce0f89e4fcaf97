/*
 * Base for timeline behaviours that shape progress with an AnimationCurve: ComputeProgress returns
 * the curve value at the base progress, which the default linear 0-to-1 curve leaves unchanged.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    public abstract class UTACurvePlayableBehaviour : UTABasePlayableBehaviour
    {
        internal RectTransform m_AffectedTransform;

        internal AnimationCurve m_AnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        protected override float ComputeProgress(float baseProgress)
        {
            return m_AnimationCurve.Evaluate(baseProgress);
        }
    }
}
