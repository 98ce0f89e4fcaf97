/*
 * Sets the colour of this object's Image from a hex string read as RRGGBBAA byte pairs.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    public class SpriteColorChanger : MonoBehaviour {
        public void ChangeColor(string hexColor) {
            // The string needs at least eight hex digits and no leading '#', or Substring or
            // byte.Parse throws; e.g. "FF800080" gives r 255, g 128, b 0, a 128.
            byte r = byte.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            byte a = byte.Parse(hexColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

            this.GetComponent<Image>().color = new Color32(r, g, b, a);
        }

    }
}
