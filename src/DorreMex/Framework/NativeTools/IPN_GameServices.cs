/*
 * Declares sign-in, score reporting and leaderboard display as an interface, and provides an
 * implementation that passes each call on to Phone.
 */
using System;
using PhoneStandIn;

namespace DorreMex.Framework.NativeTools
{
    public interface IPN_GameServices
    {
        /// <summary>
        /// The callback receives whether the player is signed in.
        /// </summary>
        void Authenticate(Action<bool> callback);

        void ReportScore(long score, string leaderboardID);

        void ShowLeaderboards();
    }

    public class PhoneGameServices : IPN_GameServices
    {
        public void Authenticate(Action<bool> callback)
        {
            // A successful sign-in is logged to analytics before the callback runs. The callback
            // gets the result either way, and a null callback throws.
            Phone.SignIn(success =>
            {
                if (success)
                {
                    Analytics.Analytics.LogGameServicesLogin();
                }
                callback(success);
            });
        }

        public void ReportScore(long score, string leaderboardID)
        {
            Phone.ReportScore(score, leaderboardID);
        }

        public void ShowLeaderboards()
        {
            Phone.ShowLeaderboards();
        }
    }
}
