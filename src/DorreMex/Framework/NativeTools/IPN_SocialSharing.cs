using PhoneStandIn;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public interface IPN_SocialSharing
    {
        /// <summary>
        /// Opens the native share sheet and returns at once.
        /// </summary>
        void ShareImageWithCaption(string title, string caption, Texture2D image);
    }

    public class PhoneSocialSharing : IPN_SocialSharing
    {
        public void ShareImageWithCaption(string title, string caption, Texture2D image)
        {
            Phone.Share(title, caption);
        }
    }
}
