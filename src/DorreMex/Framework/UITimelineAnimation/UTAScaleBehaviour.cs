/*
 * Sets the target's localScale by linear interpolation between two scales; from zero to one,
 * progress 0.5 gives (0.5, 0.5, 0.5).
 */
using UnityEngine;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAScaleBehaviour : UTACurvePlayableBehaviour
    {
        internal Vector3 m_From;
        internal Vector3 m_To;

        protected override void Apply(float progress)
        {
            m_AffectedTransform.localScale = m_From + (m_To - m_From) * progress;
        }
    }
}
