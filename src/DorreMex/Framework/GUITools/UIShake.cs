using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Shakes its RectTransform around its resting position, fading out over the duration.
    /// </summary>
    public class UIShake : MonoBehaviour
    {
        private Vector2 m_Rest;
        private float m_Duration;
        private float m_TimeLeft;
        private float m_Magnitude;

        /// <summary>
        /// Magnitude is the largest offset in pixels. A new shake during one replaces it.
        /// </summary>
        public void Shake(float duration, float magnitude)
        {
            if (m_TimeLeft <= 0)
            {
                m_Rest = ((RectTransform)transform).anchoredPosition;
            }
            m_Duration = duration;
            m_TimeLeft = duration;
            m_Magnitude = magnitude;
        }

        private void Update()
        {
            if (m_TimeLeft <= 0)
            {
                return;
            }
            m_TimeLeft -= Time.deltaTime;
            Vector2 offset = Vector2.zero;
            if (m_TimeLeft > 0)
            {
                float strength = m_Magnitude * m_TimeLeft / m_Duration;
                offset = new Vector2(Random.Range(-strength, strength), Random.Range(-strength, strength));
            }
            ((RectTransform)transform).anchoredPosition = m_Rest + offset;
        }
    }
}
