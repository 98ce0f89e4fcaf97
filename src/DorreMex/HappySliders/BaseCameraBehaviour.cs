using System;
using UnityEngine;

namespace DorreMex.HappySliders
{
    /// <summary>
    /// Camera with one timed transition: subclasses prepare it and pose the camera for a progress in
    /// 0..1; once started, the clock runs in Update and the callback fires at the end.
    /// </summary>
    public abstract class BaseCameraBehaviour : MonoBehaviour
    {
        protected Camera m_Camera;
        protected Action m_Callback;
        protected float m_TransitionDuration;

        private float m_TransitionClock;
        private bool m_TransitionRunning;

        private void Awake()
        {
            m_Camera = GetComponent<Camera>();
        }

        private void Update()
        {
            if (!m_TransitionRunning)
            {
                return;
            }
            m_TransitionClock += Time.deltaTime;
            UpdateTransition();
            if (m_TransitionClock >= m_TransitionDuration)
            {
                m_TransitionRunning = false;
                m_TransitionClock = 0;
                if (m_Callback != null)
                {
                    m_Callback();
                }
            }
        }

        public void StartTransition()
        {
            m_TransitionClock = 0;
            m_TransitionRunning = true;
        }

        protected void UpdateTransition()
        {
            CoreTransitionUpdate(m_TransitionDuration > 0 ? Mathf.Clamp01(m_TransitionClock / m_TransitionDuration) : 1);
        }

        protected abstract void CoreTransitionUpdate(float progress);
    }
}
