using System;
using UnityEngine;

namespace DorreMex.HappySliders
{
    /// <summary>
    /// Game camera: frames the map over its centre and, between levels, comes in from a multiple of
    /// its framing distance.
    /// </summary>
    public class MainCameraBehaviour : BaseCameraBehaviour
    {
        private Vector3 m_MapCenter;
        private Vector3 m_FramingOffset;
        private float m_StartDistanceFactor = 1;
        private float m_EndDistanceFactor = 1;
        private Texture2D m_Screenshot;

        /// <summary>
        /// Backs away from the map centre along the view axis until the map's rows and its death ring
        /// fill the view's height.
        /// </summary>
        public void Reposition(Vector3 mapCenter, int mapHeight)
        {
            float distance = (mapHeight + 2) * TileBehaviour.c_TileHeight * 0.5f / Mathf.Tan(Mathf.Deg2Rad * m_Camera.fieldOfView / 2);
            m_MapCenter = mapCenter;
            m_FramingOffset = Vector3.forward * -distance;
            transform.position = m_MapCenter + m_FramingOffset;
        }

        /// <summary>
        /// Captures the current view; the same texture is reused for every capture.
        /// </summary>
        public Texture2D UpdateScreenshot()
        {
            int width = m_Camera.pixelWidth;
            int height = m_Camera.pixelHeight;
            if (m_Screenshot == null)
            {
                m_Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
            }
            m_Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            m_Screenshot.Apply();
            return m_Screenshot;
        }

        /// <summary>
        /// The distance factors multiply the framing distance at the start and at the end of the
        /// transition; the camera takes its start pose at once.
        /// </summary>
        public void PrepareTransition(float startDistanceFactor, float endDistanceFactor, float duration, Action callback)
        {
            m_StartDistanceFactor = startDistanceFactor;
            m_EndDistanceFactor = endDistanceFactor;
            m_TransitionDuration = duration;
            m_Callback = callback;
            UpdateTransition();
        }

        protected override void CoreTransitionUpdate(float progress)
        {
            m_Camera.transform.position = m_MapCenter + m_FramingOffset * Mathf.Lerp(m_StartDistanceFactor, m_EndDistanceFactor, progress);
        }
    }
}
