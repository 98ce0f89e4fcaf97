using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// Facade over the phone's native features. Each service is made on first use, so callers may
    /// reach it before this component wakes.
    /// </summary>
    public class PrimitiveNative : SingletonMonoBehaviour<PrimitiveNative>
    {
        private IPN_Popups m_Popups;
        private IPN_LocalNotifications m_LocalNotifications;
        private IPN_SocialSharing m_SocialSharing;
        private IPN_GameServices m_GameServices;

        public IPN_Popups Popups
        {
            get { return m_Popups ?? (m_Popups = new PhonePopups()); }
        }

        public IPN_LocalNotifications LocalNotifications
        {
            get { return m_LocalNotifications ?? (m_LocalNotifications = new PhoneLocalNotifications()); }
        }

        public IPN_SocialSharing SocialSharing
        {
            get { return m_SocialSharing ?? (m_SocialSharing = new PhoneSocialSharing()); }
        }

        public IPN_GameServices GameServices
        {
            get { return m_GameServices ?? (m_GameServices = new PhoneGameServices()); }
        }
    }
}
