using UnityEngine;

namespace DorreMex.Framework.Extensions {
    public static class CameraExtensions {

        public static void AddCulling(this Camera c, string layerName) {
            // Bit operations, so adding a layer already culled or removing one that isn't changes nothing.
            c.cullingMask |= 1 << LayerMask.NameToLayer(layerName);
        }

        /// <summary>
        /// Clears only this layer's bit; the other culled layers stay as they were.
        /// </summary>
        public static void RemoveCulling(this Camera c, string layerName) {
            c.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
        }

        /// <summary>
        /// Divides pixel coordinates by the camera's pixel size, so on-screen points fall in 0..1,
        /// e.g. x 960 of 1920 gives 0.5.
        /// </summary>
        public static Vector2 GetNormalizedScreenPosition(this Camera c, Vector3 position) {
            var pos = c.WorldToScreenPoint(position);
            return new Vector2((pos.x / c.pixelWidth), (pos.y / c.pixelHeight));
        }
    }
}
