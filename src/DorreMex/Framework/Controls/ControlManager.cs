using System;
using UnityEngine;

namespace DorreMex.Framework.Controls
{
    /// <summary>
    /// Turns a drag of the mouse or the touch into one swipe, polled through ManualUpdate. A drag
    /// becomes a swipe once it is long enough, along its dominant axis; the rest of that drag is
    /// ignored until the pointer is released.
    /// </summary>
    public class ControlManager
    {
        /// <summary>
        /// Shortest swipe, as a share of the screen width.
        /// </summary>
        private const float c_MinSwipeScreenRatio = 0.05f;

        /// <summary>
        /// Receives the swipe as a unit vector along one axis (x right, y up, in screen space).
        /// </summary>
        public event Action<Vector2> SwipeEvent;

        private bool m_Tracking;
        private bool m_SwipeSent;
        private Vector2 m_Start;

        public void ManualUpdate()
        {
            if (!Input.GetMouseButton(0))
            {
                m_Tracking = false;
                m_SwipeSent = false;
                return;
            }

            Vector2 position = Input.mousePosition;
            if (!m_Tracking)
            {
                m_Tracking = true;
                m_Start = position;
                return;
            }

            Vector2 delta = position - m_Start;
            if (m_SwipeSent || delta.magnitude < c_MinSwipeScreenRatio * Screen.width)
            {
                return;
            }

            m_SwipeSent = true;
            Vector2 direction = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y)
                ? new Vector2(Mathf.Sign(delta.x), 0)
                : new Vector2(0, Mathf.Sign(delta.y));
            if (SwipeEvent != null)
            {
                SwipeEvent(direction);
            }
        }

        /// <summary>
        /// Drops a drag in progress; a pointer still held starts a new one.
        /// </summary>
        public void ResetInputs()
        {
            m_Tracking = false;
            m_SwipeSent = false;
        }
    }
}
