/*
 * Moves the target's anchoredPosition along the straight line between two points; from (0,0) to
 * (100,0), progress 0.3 gives (30,0).
 */
using UnityEngine;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTATranslationBehaviour : UTACurvePlayableBehaviour
    {
        internal Vector2 m_From;
        internal Vector2 m_To;

        protected override void Apply(float progress)
        {
            m_AffectedTransform.anchoredPosition = m_From + (m_To - m_From) * progress;
        }
    }
}
