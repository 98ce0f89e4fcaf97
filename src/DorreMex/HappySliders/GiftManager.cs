/*
 * Hands out timed currency gifts. A gift can be opened only once its waiting time since the last
 * opening has passed. Opening credits the rolled amount, saves the new gift index and timestamp in
 * the player profile, logs the event and reschedules a local notification for when the following
 * gift is ready. GetNextGift, SecondsBeforeNextGift and NextGiftReady all derive from the
 * profile's last gift index and UTC timestamp.
 */
namespace DorreMex.HappySliders
{
    using System.Collections.Generic;
    using DorreMex.Framework.PatternsAndStructures;
    using DorreMex.Framework.Extensions;
    using DorreMex.Framework.NativeTools;
    using UnityEngine;
    using System;
    using DorreMex.Framework.Localization;
    using DorreMex.Framework.Analytics;

    public class GiftManager : SingletonMonoBehaviour<GiftManager>
    {
        #region Attributes
        private const string c_Analytics_Gift = "gift";

        public Texture2D m_AndroidNotificationSmallIcon;
        public Texture2D m_AndroidNotificationBigIcon;

        const int c_GiftNotificationID = 0;
        const string c_LocalNotificationTitleTextID = "text_Native_Notification_Gift_Title";
        const string c_LocalNotificationsContentTextID = "text_Native_Notification_Gift_Content";

        public List<GiftData> m_Gifts;

        private PlayerProfile m_PlayerProfile;
        #endregion

        #region Awake
        private void Awake()
        {
            m_PlayerProfile = PlayerProfile.GetInstance();
        }
        #endregion

        public void OpenGift(Transform refTransform)
        {
            if(NextGiftReady())
            {
                LocalizationManager localizationManager = SingletonMonoBehaviour<LocalizationManager>.Instance;
                GiftData nextGift = GetNextGift();
                //currency
                int currency = nextGift.RollGift();
                m_PlayerProfile.AddCurrency(currency, true , refTransform.position);
                //inc and saving timestamp
                m_PlayerProfile.SetAndSaveLastGiftReceived(m_PlayerProfile.LastGiftIndex + 1);
                //analytics data
                Analytics.LogEvent(c_Analytics_Gift, new Dictionary<string, object>
                {
                   { "index",  m_PlayerProfile.LastGiftIndex },
                   { "currency", currency }
                });

                //launching local notification
                IPN_LocalNotifications localNotification = PrimitiveNative.Instance.LocalNotifications;
                localNotification.Initialize("happy_sliders", "Happy Sliders", "Happy Sliders Notifications");
                // Cancelling the fixed ID first replaces any pending gift notification instead of
                // stacking a second one.
                localNotification.CancelNotification(c_GiftNotificationID);
                localNotification.ScheduleNotification(c_GiftNotificationID, localizationManager.Localize(c_LocalNotificationTitleTextID), localizationManager.Localize(c_LocalNotificationsContentTextID), m_AndroidNotificationSmallIcon, m_AndroidNotificationBigIcon , DateTime.Now.AddSeconds( GetNextGift().WaitingTime));
            }
        }

        public GiftData GetNextGift()
        {
            // The index clamps to the list. The profile default of -1 gives gift 0, and past the
            // end the last gift repeats (3 gifts, index 5 gives entry 2). The list must not be
            // empty.
            return m_Gifts[Mathf.Clamp(m_PlayerProfile.LastGiftIndex + 1, 0, m_Gifts.Count - 1)];
        }

        public int SecondsBeforeNextGift()
        {
            // Example: last opened at 1000, wait 3600, now 2000 gives 2600; once past due it stays
            // at 0.
            return Mathf.Max(m_PlayerProfile.LastGiftTimeStamp + GetNextGift().WaitingTime - DateTime.UtcNow.ToTimestamp(), 0);
        }

        public bool NextGiftReady()
        {
            return SecondsBeforeNextGift() == 0;
        }
    }
}
