/*
 * Fades a CanvasGroup's alpha linearly between two values; from 1 to 0, progress 0.25 gives alpha
 * 0.75.
 */
using UnityEngine;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAAlphaFadingBehaviour : UTACurvePlayableBehaviour
    {
        internal CanvasGroup m_Group;
        internal float m_From;
        internal float m_To;

        protected override void Apply(float progress)
        {
            m_Group.alpha = m_From + (m_To - m_From) * progress;
        }
    }
}
