/*
 * A Toggle that animates the color and scale of several graphics between their off and on looks. A
 * value change calls Toggle, which starts a timed fade in the matching direction by setting
 * m_Clock and a progress flag. Update advances the clock each frame, and UpdateAt maps the
 * resulting progress from 0 to 1 through the transition curves. Clicks only ever turn it on, so it
 * is switched off by a ToggleGroup or by code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class ExtendedToggle : Toggle
    {
        public List<Graphic> m_TargetGraphics = new List<Graphic>();

        public UnityEngine.Events.UnityEvent onClickEvent;

        public float m_FadeDuration;

        public bool m_ColorTransition;
        public AnimationCurve m_ColorTransitionCurve;
        public Color m_OffColor;
        public Color m_OnColor;
        public bool m_ScaleTransition;
        public AnimationCurve m_ScaleTransitionCurve;

        private float m_Clock;
        private bool m_ToggleOffInProgress;
        private bool m_ToggleOnInProgress;

        protected override void Awake()
        {
            base.Awake();
            onValueChanged.AddListener(Toggle);
            // Any group set in the inspector is replaced by the nearest ToggleGroup on this object
            // or its parents, or by null if there is none.
            group = GetComponentInParent<ToggleGroup>();

            // Snaps the graphics to the end look of the initial value, with no fade.
            if (isOn)
            {
                UpdateAt(1);
            }
            else
            {
                UpdateAt(0);
            }
        }

        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Clicks on a toggle that is already on, or not interactable, are ignored entirely;
            // onClickEvent fires after the base click has turned the toggle on.
            if(!isOn && this.IsInteractable()) 
            { 
                base.OnPointerClick(eventData);
                onClickEvent.Invoke();
            }
        }

        private void Toggle(bool value)
        {
            if (!value)
            {
                ToggleOff();
            }
            else
            {
                ToggleOn();
            }
        }

        private void ToggleOff()
        {
            // The off fade runs the clock upward from 0, so progress falls from 1 to 0.
            m_Clock = 0;
            m_ToggleOffInProgress = true;
            if (m_FadeDuration == 0)
            {
                Update();
            }
        }

        private void ToggleOn()
        {
            // The on fade runs the clock down from m_FadeDuration: with a 0.5 s fade, after 0.2 s
            // the clock is 0.3 and progress is 1 - 0.6 = 0.4.
            m_Clock = m_FadeDuration;
            // An unfinished fade to off would otherwise play on afterwards and end off.
            m_ToggleOffInProgress = false;

            m_ToggleOnInProgress = true;
            if (m_FadeDuration == 0)
            {
                Update();
            }
        }

        private void Update()
        {
            if (m_ToggleOnInProgress ||m_ToggleOffInProgress)
            {
                // With no fade, progress jumps to the end (0/0 would give NaN).
                float progress = m_FadeDuration > 0 ? Mathf.Clamp01(1 - m_Clock / m_FadeDuration) : (isOn ? 1 : 0);
                UpdateAt(progress);

                if (m_ToggleOnInProgress)
                {
                    m_Clock -= Time.deltaTime;

                    if (m_Clock < 0)
                    {
                        m_ToggleOnInProgress = false;
                    }
                }
                else
                {
                    m_Clock += Time.deltaTime;

                    if(m_Clock > m_FadeDuration)
                    {
                        m_ToggleOffInProgress = false;
                    }
                }
            }
        }
        
        private void UpdateAt(float progress)
        {
            for (int j = 0; j < m_TargetGraphics.Count; j++)
            {
                if (m_ColorTransition)
                {
                    // Color and scale each use their own curve on the same progress, and the scale
                    // value is applied equally to all three axes.
                    m_TargetGraphics[j].color = Color.Lerp(m_OffColor, m_OnColor, m_ColorTransitionCurve.Evaluate(progress));
                }
                if (m_ScaleTransition)
                {
                    m_TargetGraphics[j].transform.localScale = Vector3.one * m_ScaleTransitionCurve.Evaluate(progress);
                }
            }
        }
    }
}
