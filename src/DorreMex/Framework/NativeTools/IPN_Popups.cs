using System;
using PhoneStandIn;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// Modal native dialogs; each callback runs when its button is pressed.
    /// </summary>
    public interface IPN_Popups
    {
        /// <summary>
        /// One method with optional arguments, so a call passing a literal null callback still binds.
        /// The cancel button shows only with a cancel text.
        /// </summary>
        void ShowPopup(string title, string message, string okText, Action okCallback = null, string cancelText = null, Action cancelCallback = null);

        /// <summary>
        /// The yes button opens the store page of appID before its callback.
        /// </summary>
        void ShowRatePopup(string appID, string title, string message, string yesText, Action yesCallback, string neverText, Action neverCallback, string laterText, Action laterCallback);
    }

    public class PhonePopups : IPN_Popups
    {
        public void ShowPopup(string title, string message, string okText, Action okCallback = null, string cancelText = null, Action cancelCallback = null)
        {
            if (cancelText == null)
            {
                Phone.ShowDialog(title, message, new[] { okText }, new[] { okCallback });
            }
            else
            {
                Phone.ShowDialog(title, message, new[] { okText, cancelText }, new[] { okCallback, cancelCallback });
            }
        }

        public void ShowRatePopup(string appID, string title, string message, string yesText, Action yesCallback, string neverText, Action neverCallback, string laterText, Action laterCallback)
        {
            Action yes = () =>
            {
                Application.OpenURL("market://details?id=" + appID);
                if (yesCallback != null)
                {
                    yesCallback();
                }
            };
            Phone.ShowDialog(title, message, new[] { yesText, neverText, laterText }, new[] { yes, neverCallback, laterCallback });
        }
    }
}
