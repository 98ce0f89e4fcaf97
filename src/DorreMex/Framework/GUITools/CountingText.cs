/*
 * Animates a number shown in a Text or TextMeshPro label between two values over a set time.
 * CountUp or CountDown sets the range and duration and enables the component; Update then lerps
 * the value each frame, passes it through the optional modifier and disables itself when the time
 * is spent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorreMex.Framework.GUITools
{
    public class CountingText : MonoBehaviour
    {
        private Text m_Text;
        private TMP_Text m_TMPText;
        private bool m_IsTMPText;
        private int m_BaseValue;
        private int m_TargetValue;
        private float m_Duration;
        private float m_Clock;
        private TextModifier m_StringModifier;

        public delegate string TextModifier(int value);

        private void Awake()
        {
            m_TMPText = GetComponent<TMP_Text>();
            // A TMP_Text on the object takes priority over a legacy Text.
            m_IsTMPText = m_TMPText != null;
            m_Text = GetComponent<Text>();
        }

        private void SetText(int value)
        {
            if(m_IsTMPText)
                m_TMPText.SetText(m_StringModifier != null ? m_StringModifier(value) : value.ToString());
            else
                m_Text.text = m_StringModifier != null ? m_StringModifier(value) : value.ToString();
        }

        public void SetStringModifier(TextModifier stringModifier)
        {
            m_StringModifier = stringModifier;
        }

        public void CountUp(int value, float duration)
        {
            m_BaseValue = 0;
            m_TargetValue = value;
            m_Duration = duration;
            m_Clock = duration;
            enabled = true;
        }

        public void CountDown(int value, float duration)
        {
            m_BaseValue = value;
            m_TargetValue = 0;
            m_Duration = duration;
            m_Clock = duration;
            enabled = true;
        }

        private void Update()
        {
            m_Clock -= Time.deltaTime;
            // The clock counts down from the duration, so progress rises from 0 to 1: CountUp(100,
            // 2) has a clock of 1.5 after 0.5 s, which gives progress 0.25 and shows 25. The int
            // cast truncates toward zero.
            float progress = Mathf.Clamp01(1-m_Clock / m_Duration);
            SetText((int)Mathf.Lerp(m_BaseValue, m_TargetValue, progress));
            // The frame that takes the clock below zero still draws, with progress clamped to 1,
            // so the exact target is shown before the component disables.
            if (m_Clock < 0)
            {
                enabled = false;
            }
        }

    }
}
