/*
 * A short-lived floating label driven by curves. Pop activates it, sets its text and callback, and
 * fixes its base height from the parent. Each Update maps elapsed time over m_Duration to progress
 * and sets alpha, uniform scale and world y from three curves. When time runs out the object
 * deactivates itself and calls the end callback, which lets a pool reuse it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorreMex.Framework.GUITools
{
    public class ScreenSpaceFloatingText : MonoBehaviour
    {

        private Text m_UIText;
        private TMP_Text m_TMPText;
        public float m_Duration;

        private bool m_IsTMP;
        private float m_Clock;
        private float m_InitialY;

        private Action<ScreenSpaceFloatingText> m_EndCallback;

        public AnimationCurve m_AlphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
        public AnimationCurve m_ScaleCurve = AnimationCurve.Linear(0, 1, 1, 1);
        public AnimationCurve m_YCurve = AnimationCurve.Linear(0, 1, 1, 1);

        private void Awake()
        {
            m_UIText = GetComponent<Text>();
            m_TMPText = GetComponent<TMP_Text>();
            m_IsTMP = m_TMPText != null;
        }

        public void Pop(Transform parent, string text, Action<ScreenSpaceFloatingText> endCallback=null)
        {
            m_EndCallback = endCallback;
            m_Clock = 0;
            gameObject.SetActive(true);

            if (m_IsTMP)
            {
                m_TMPText.SetText(text);
            }
            else
            {
                m_UIText.text = text;
            }
                

            // Only y is tied to the parent; x and z keep this object's current position.
            m_InitialY = parent.position.y;
            UpdateAtProgress(0);
        }

        private MaskableGraphic GetGraphic()
        {
            if (m_IsTMP)
            {
                return m_TMPText;
            }
            return m_UIText;
        }

        private void Update()
        {
            // Progress is taken before the clock advances: with m_Duration 1 and 0.3 s frames it
            // draws 0, 0.3, 0.6 and 0.9, then deactivates, so progress 1 is never drawn.
            float progress = m_Clock / m_Duration;
            UpdateAtProgress(progress);
            m_Clock += Time.deltaTime;
            if (m_Clock >= m_Duration)
            {
                // The callback comes after deactivation, so it may Pop this same object again and
                // reactivate it.
                gameObject.SetActive(false);

                if (m_EndCallback != null)
                {
                    m_EndCallback(this);
                }
            }

        }

        private void UpdateAtProgress(float progress)
        {
            var graphic = GetGraphic();
            var initialColor = graphic.color;
            initialColor.a = m_AlphaCurve.Evaluate(progress);
            graphic.color = initialColor;
            transform.localScale = Vector3.one * m_ScaleCurve.Evaluate(progress);
            var transformPosition = transform.position;
            // The curve value is an offset added to the parent's y; the default curve holds a
            // constant 1.
            transformPosition.y = m_InitialY + m_YCurve.Evaluate(progress);
            transform.position = transformPosition;
   
        }

    }
}
