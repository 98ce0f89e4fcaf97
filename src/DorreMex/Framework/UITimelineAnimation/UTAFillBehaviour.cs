using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAFillBehaviour : UTACurvePlayableBehaviour
    {
        internal Image m_Image;
        internal float m_From;
        internal float m_To;
        internal UTAFloatGetter m_Getter;

        /// <summary>
        /// The getter is read every frame, so the fill follows a value set on it during the clip.
        /// </summary>
        protected override void Apply(float progress)
        {
            float to = m_Getter != null ? m_Getter.GetFloat() : m_To;
            m_Image.fillAmount = m_From + (to - m_From) * progress;
        }
    }
}
