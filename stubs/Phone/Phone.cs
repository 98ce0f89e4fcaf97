// Stand-in for the phone's native services (dialogs, share sheet, local notifications, game services), written from the NativeTools adapters in src/.
using System;
using System.Collections.Generic;

namespace PhoneStandIn
{
    public class PhoneDialog
    {
        public string Title;
        public string Message;
        public string[] Buttons;
        internal Action[] m_Callbacks;
    }

    public class PhoneNotification
    {
        public string Title;
        public DateTime FireTime;
    }

    /// <summary>A dialog stays open until the host or a test presses one of its buttons; later dialogs wait behind it.</summary>
    public static class Phone
    {
        private static readonly List<PhoneDialog> s_Dialogs = new List<PhoneDialog>();

        public static readonly List<string> Shared = new List<string>();
        public static readonly Dictionary<int, PhoneNotification> Notifications = new Dictionary<int, PhoneNotification>();

        public static PhoneDialog OpenDialog
        {
            get { return s_Dialogs.Count > 0 ? s_Dialogs[0] : null; }
        }

        public static void Reset()
        {
            s_Dialogs.Clear();
            Shared.Clear();
            Notifications.Clear();
        }

        public static void ShowDialog(string title, string message, string[] buttons, Action[] callbacks)
        {
            s_Dialogs.Add(new PhoneDialog { Title = title, Message = message, Buttons = buttons, m_Callbacks = callbacks });
            if (s_Dialogs.Count == 1)
            {
                PrintDialog();
            }
        }

        public static void PressButton(int n)
        {
            PhoneDialog dialog = OpenDialog;
            if (dialog == null || n < 0 || n >= dialog.Buttons.Length)
            {
                throw new InvalidOperationException("The phone has no open dialog with a button " + n);
            }
            Print("pressed [" + dialog.Buttons[n] + "]");
            s_Dialogs.RemoveAt(0);
            if (s_Dialogs.Count > 0)
            {
                PrintDialog();
            }
            if (dialog.m_Callbacks[n] != null)
            {
                dialog.m_Callbacks[n]();
            }
        }

        public static void Share(string title, string caption)
        {
            Shared.Add(caption);
            Print("share sheet \"" + title + "\": " + caption);
        }

        public static void CreateNotificationChannel(string id, string name)
        {
            Print("notification channel " + id + " (" + name + ")");
        }

        /// <summary>
        /// The notification is only recorded in Notifications and printed, and nothing fires at
        /// fireTime, whereas a real phone shows it to the user at that time unless it is cancelled
        /// first.
        /// </summary>
        public static void ScheduleNotification(int id, string title, string content, DateTime fireTime)
        {
            Notifications[id] = new PhoneNotification { Title = title, FireTime = fireTime };
            Print("notification " + id + " at " + fireTime.ToString("u") + ": " + title + " / " + content);
        }

        public static void CancelNotification(int id)
        {
            if (Notifications.Remove(id))
            {
                Print("notification " + id + " cancelled");
            }
        }

        /// <summary>
        /// Sign-in never succeeds here: the callback gets false at once, before SignIn returns,
        /// whereas a real game-services sign-in can succeed and answers later.
        /// </summary>
        public static void SignIn(Action<bool> callback)
        {
            Print("game services sign-in: not signed in");
            callback(false);
        }

        public static void ReportScore(long score, string leaderboardId)
        {
            Print("game services score " + score + " to " + leaderboardId);
        }

        public static void ShowLeaderboards()
        {
            Print("game services leaderboards shown");
        }

        private static void PrintDialog()
        {
            PhoneDialog dialog = s_Dialogs[0];
            Print("dialog \"" + dialog.Title + "\": " + dialog.Message + " [" + string.Join("] [", dialog.Buttons) + "]");
        }

        private static void Print(string text)
        {
            Console.WriteLine("[phone] " + text);
        }
    }
}
