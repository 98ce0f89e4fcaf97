/*
 * An InputField that keeps a raw numeric string in Value and displays it formatted. Clicking shows
 * the raw Value for editing and selects it. Ending the edit runs UpdateValue, which stores the new
 * string and rewrites the text through Format, using the configured group separator and a comma as
 * decimal separator.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class FormattedInputField : InputField
    {
        public string Value;

        public string Format;

        public string NumberGroupSeparator;

        public bool RemoveTrailingZeros;

        public bool ClearOnClick;

        protected override void Awake()
        {
            base.Awake();
            onEndEdit.AddListener(UpdateValue);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if(ClearOnClick) Value = string.Empty;

            if (interactable) text = Value;

            base.OnPointerClick(eventData);

            SelectAll();
        }

        public void UpdateValue(string value)
        {
            UpdateValue(value, false);
        }

        public void UpdateValue(string value, bool triggerEvent)
        {
            if (RemoveTrailingZeros)
            {
                // Strips leading '0' characters, so "0070" becomes "70" and "0.5" becomes ".5". A
                // string of only zeros, or an empty one, keeps nonZero at its length and is left
                // unchanged.
                int nonZero = value.Length;
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != '0')
                    {
                        nonZero = i;
                        break;
                    }
                }

                //Removing extra zeros
                if (nonZero != value.Length)
                {
                    value = value.Substring(nonZero);
                }
            }
            Value = value;

            NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberGroupSeparator = NumberGroupSeparator;
            nfi.NumberDecimalSeparator = ",";

            //An empty value is displayed as zero
            if(value == string.Empty) value = "0";

            // float.Parse reads with the current culture and throws FormatException on non-numeric
            // input. With Format "{0:N2}", a space as separator and "1234.5" read as 1234.5, the
            // text becomes "1 234,50".
            text = string.Format(
                nfi,
                Format, float.Parse(value)
                                                );

            // Invoking onEndEdit reruns the Awake listener with triggerEvent false, so there is no
            // loop, but that rerun turns an empty Value into "0".
            if (triggerEvent)
                onEndEdit.Invoke(value);
        }

        /// <summary>
        /// An empty value counts as zero, as it is displayed.
        /// </summary>
        public float GetFloatValue(string dummy)
        {
            return float.Parse(Value == string.Empty ? "0" : Value);
        }
    }
}
