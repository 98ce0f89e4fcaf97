using System;
using System.Collections;
using DorreMex.Framework.Math;
using UnityEngine;

namespace DorreMex.Framework.Rendering
{
    public static class ScreenshotHelper
    {
        public enum ScreenshotMethod
        {
            ReadScreenToTexture
        }

        /// <summary>
        /// Run as a coroutine: the screen is read at the end of the frame, once it is drawn, and the
        /// texture handed to the callback.
        /// </summary>
        public static IEnumerator TakeScreenshot(IntVector2 size, ScreenshotMethod method, Action<Texture2D> callback)
        {
            yield return new WaitForEndOfFrame();
            Texture2D texture = new Texture2D(size.x, size.y, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, size.x, size.y), 0, 0);
            texture.Apply();
            callback(texture);
        }
    }
}
