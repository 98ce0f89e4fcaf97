/*
 * Declares a local-notification interface with channel setup, cancellation and scheduling, and
 * provides an implementation that forwards each call to Phone.
 */
using System;
using PhoneStandIn;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public interface IPN_LocalNotifications
    {
        /// <summary>
        /// Sets up the channel that notifications are posted to. Call it before scheduling.
        /// </summary>
        void Initialize(string channelID, string channelName, string channelDescription);

        void CancelNotification(int id);

        /// <summary>
        /// The icons are Android's small and large notification icons. Scheduling under a pending id
        /// replaces that notification.
        /// </summary>
        void ScheduleNotification(int id, string title, string content, Texture2D smallIcon, Texture2D bigIcon, DateTime fireTime);
    }

    public class PhoneLocalNotifications : IPN_LocalNotifications
    {
        public void Initialize(string channelID, string channelName, string channelDescription)
        {
            Phone.CreateNotificationChannel(channelID, channelName);
        }

        public void CancelNotification(int id)
        {
            // Use the same id that was given to ScheduleNotification.
            Phone.CancelNotification(id);
        }

        public void ScheduleNotification(int id, string title, string content, Texture2D smallIcon, Texture2D bigIcon, DateTime fireTime)
        {
            // fireTime is passed on unchanged as a DateTime.
            Phone.ScheduleNotification(id, title, content, fireTime);
        }
    }
}
