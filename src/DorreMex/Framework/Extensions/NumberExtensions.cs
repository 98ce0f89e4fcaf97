/*
 * Numeric helpers for remapping a value between ranges after clamping it, formatting money with a
 * chosen symbol and position, and adding English ordinal suffixes. The int overloads convert to
 * float and reuse the float versions.
 */
using System.Globalization;
using UnityEngine;

namespace DorreMex.Framework.Extensions {
    public static class NumberExtensions {

        /// <summary>
        /// Each value is cast straight to CurrencyPositivePattern, where .NET reads 0 to 3 as "$n",
        /// "n$", "$ n" and "n $", so these numbers must stay as they are.
        /// </summary>
        public enum CurrencySymbolPosition
        {
            NoSpaceBefore   = 0,
            NoSpaceAfter    = 1,
            SpaceBefore     = 2,
            SpaceAfter      = 3
        }

        /// <summary>
        /// Converts a number from one range to another.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="from1">From1.</param>
        /// <param name="to1">To1.</param>
        /// <param name="from2">From2.</param>
        /// <param name="to2">To2.</param>
        /// <returns></returns>
        public static double Remap(this double value, double from1, double to1, double from2, double to2)
        {
            // Clamping to from1..to1 first keeps the result inside from2..to2: 5 in 0..10 mapped
            // to 0..100 gives 5/10*100 = 50, while 15 is clamped to 10 and gives 100. The formula
            // needs from1 < to1.
            if (value < from1) {
                value = from1;
            }
            if (value > to1) {
                value = to1;
            }

            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }

        public static float Remap(this float value, float from1, float to1, float from2, float to2)
        {
            value = Mathf.Clamp(value, from1, to1);
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }

        public static int Remap(this int value, int from1, int to1, int from2, int to2)
        {
            float val = Mathf.Clamp(value, from1, to1);
            // The cast truncates the float result toward zero: 1 in 0..3 mapped to 0..10 gives
            // 3.33, which is returned as 3.
            return (int)Remap(val, from1, to1, from2, to2);
        }

        public static string ToMoneyString(this double value, string currencySymbol = "$", int decimalCount = 0, CurrencySymbolPosition currencySymbolPosition = CurrencySymbolPosition.NoSpaceBefore)
        {
            // Cloning gives a writable copy, so setting the symbol and pattern leaves the current
            // culture untouched; separators and the negative pattern still come from that culture.
            var currencyNumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            currencyNumberFormat.CurrencySymbol = currencySymbol;
            currencyNumberFormat.CurrencyPositivePattern = (int)currencySymbolPosition;

            // "C" plus decimalCount builds a specifier such as "C2": 1234.56 with "$", 2 decimals
            // and NoSpaceAfter gives "1,234.56$" in a culture that groups digits with commas.
            return string.Format(currencyNumberFormat, "{0:C" + decimalCount + "}", value);
        }

        public static string ToMoneyString(this float value, string currencySymbol = "$", int decimalCount = 0, CurrencySymbolPosition currencySymbolPosition = CurrencySymbolPosition.NoSpaceBefore)
        {
            var currencyNumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            currencyNumberFormat.CurrencySymbol = currencySymbol;
            currencyNumberFormat.CurrencyPositivePattern = (int)currencySymbolPosition;

            return string.Format(currencyNumberFormat, "{0:C" + decimalCount + "}", value);
        }

        public static string ToMoneyString(this int value, string currencySymbol = "$", int decimalCount = 0, CurrencySymbolPosition currencySymbolPosition = CurrencySymbolPosition.NoSpaceBefore)
        {
            // The int is widened to float, which holds integers exactly only up to 16,777,216, so
            // larger amounts can print rounded.
            return ToMoneyString((float)value, currencySymbol, decimalCount, currencySymbolPosition);
        }

        /// <summary>
        /// Adds positional suffix to an int, e.g. 21.ToOrdinalString() returns "21st"
        /// https://stackoverflow.com/questions/20156/is-there-an-easy-way-to-create-ordinal-numbers-in-c
        /// </summary>
        /// <returns>The ordinal string.</returns>
        /// <param name="value">Value.</param>
        public static string ToOrdinalString(this int value)
        {
            string suffix = string.Empty;
            int onesPlace = value % 10;
            int tensPlace = value / 10;

            // A tens digit of 1 covers 11 to 13 and any number ending in them, so 112 gives
            // tensPlace 11, digit 1 and "112th". Otherwise the ones digit picks st, nd or rd, as
            // in "21st".
            switch (tensPlace % 10) {
                case 1:
                    suffix = "th";
                    break;
                default:
                    switch (onesPlace) {
                        case 1:
                            suffix = "st";
                            break;
                        case 2:
                            suffix = "nd";
                            break;
                        case 3:
                            suffix = "rd";
                            break;
                        default:
                            suffix = "th";
                            break;
                    }
                    break;
            }
            return value + suffix;
        }
    }
}
