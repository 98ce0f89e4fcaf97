/*
 * Camera that shows a screenshot sprite filling its view and then flies toward the objective hole
 * during a level transition. Reposition sizes the sprite from the screen and sets the start
 * distance, UpdateScreenshot sets the sprite and target, and the base transition moves the camera.
 */
using System;
using UnityEngine;

namespace DorreMex.HappySliders
{
    public class SecondaryCameraBehaviour : BaseCameraBehaviour
    {
        public SpriteRenderer m_ScreenshotObject;

        /// <summary>
        /// Matches the 100 pixels per unit that Sprite.Create uses by default, so the sprite is
        /// Screen.width/100 units wide.
        /// </summary>
        private const int c_PixelsPerUnit = 100;

        private float m_SpriteWidth;
        private float m_SpriteHeight;
        private Vector3 m_FirstCameraPosition = Vector3.zero;
        private Vector3 m_HoleLocalPosition = Vector2.zero;

        public void Reposition()
        {
            m_SpriteWidth = (float)Screen.width / c_PixelsPerUnit;
            m_SpriteHeight = (float)Screen.height / c_PixelsPerUnit;

            // The distance at which the sprite's height fills the vertical field of view:
            // (h/2)/tan(fov/2). Example: 1920 px gives 19.2 units, and with a 60° fov the distance
            // is about 16.63.
            float distance = (m_SpriteHeight * 0.5f) / Mathf.Tan(Mathf.Deg2Rad * (m_Camera.fieldOfView) / 2);
            transform.localPosition = new Vector3(0, 0, -distance);
            m_FirstCameraPosition = transform.localPosition;
        }

        public void UpdateScreenshot(Texture2D texture, Vector2 holeScreenPosition)
        {
            m_ScreenshotObject.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            // Treats the hole position as a 0 to 1 screen fraction centered at 0.5. Example: x
            // 0.75 on a 10.8-unit-wide sprite gives 2.7. This relies on Reposition having set the
            // sprite size.
            Vector2 position = holeScreenPosition - Vector2.one * 0.5f;
            m_HoleLocalPosition = new Vector3(position.x * m_SpriteWidth, position.y * m_SpriteHeight, 0);
        }

        public void ShowScreenshot()
        {
            m_Camera.enabled = true;
            m_ScreenshotObject.gameObject.SetActive(true);
        }

        public void HideScreenshot()
        {
            m_Camera.enabled = false;
            m_ScreenshotObject.gameObject.SetActive(false);
        }

        public void PrepareTransition(float duration, Action callback = null)
        {
            m_Callback = callback;
            m_TransitionDuration = duration;
            UpdateTransition();
        }

        protected override void CoreTransitionUpdate(float progress)
        {
            // Moves from the starting distance to the hole at z 0 as progress goes from 0 to 1.
            m_Camera.transform.localPosition = Vector3.Lerp(m_FirstCameraPosition, m_HoleLocalPosition, progress);
        }
    }
}
