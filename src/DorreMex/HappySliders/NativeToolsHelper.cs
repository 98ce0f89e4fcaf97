/*
 * Connects game UI actions to native device features: the rate prompt and store link, screenshot
 * sharing, a contact mail, the website, leaderboards and two rewarded ad placements. Every
 * user-facing string is a localization key resolved through the LocalizationManager singleton
 * cached in Awake. Ads go through an AdManager component on the same GameObject. Sharing runs a
 * screenshot coroutine, then a callback that shows a UI filter, opens the native share sheet and
 * hides the filter two seconds later. Rewarded ads register a result callback before showing, and
 * each result is reported to the player in a native popup.
 */
namespace DorreMex.HappySliders
{
    using UnityEngine;
    using System.Collections;
    using DorreMex.Framework;
    using DorreMex.Framework.Analytics;
    using DorreMex.Framework.PatternsAndStructures;
    using DorreMex.Framework.NativeTools;
    using DorreMex.Framework.Rendering;
    using DorreMex.Framework.Localization;
    using DorreMex.Framework.Math;
    using System.Collections.Generic;
    using DorreMex.Framework.Ads;

    public class NativeToolsHelper : MonoBehaviour
    {
        #region Const
        private const string	c_iTunesAppID = "YOUR_ITUNES_APP_ID";
		private const string    c_PlayStoreAppID = "YOUR_PLAY_STORE_APP_ID";
        private const string	c_iTunesAppURL = "http://store.example/ios";
        private const string    c_PlayStoreAppUrl = "http://store.example/android";
        /// <summary>
        /// These are localization keys, not display text; each is passed through Localize before it
        /// reaches a native dialog.
        /// </summary>
        private const string    c_OKText = "text_Native_OK";
        private const string    c_ShareGameMessage = "text_Native_ShareMessage1";
        private const string    c_ShareScoreMessage = "text_Native_ShareMessage2";
        private const string    c_ShareCharacterMessage = "text_Native_ShareMessage3";
        private const string    c_ShareTitle = "text_Native_Share";
        private const string    c_RateTitle = "text_Native_Rate";
        private const string    c_RateMessage = "text_Native_RateMessage";
        private const string    c_RateYesOption = "text_Native_RateYes";
        private const string    c_RateNeverOption = "text_Native_RateNever";
        private const string    c_RateLaterOption = "text_Native_RateLater";
        private const string    c_MailTitle = "text_Native_Mail";
        private const string    c_MailFooter = "text_Native_MailMessage";
        private const string    c_RewardedAdTitle = "text_Native_Great";
        private const string    c_RewardedAdMessage = "text_Native_CoinReward";
        private const string    c_RewardedAdSkipped = "text_Native_AdSkipped";
        private const string    c_RewardedAdSkippedMessage = "text_Native_AdSkippedMessage";
        private const string    c_RewardedAdError = "text_Native_AdError";
        private const string    c_RewardedAdErrorMessage = "text_Native_AdErrorMessage";
        private const string    c_RewardedAdYesMessage = "text_Native_Yes";
        private const string    c_RewardedAdNoMessage = "text_Native_No";
        private const string    c_LastChanceOKTitle = "text_Native_LastChance";
        private const string    c_LastChanceOKMessage = "text_Native_LastChanceMessage";
        /// <summary>
        /// Public ad placement IDs; each placement's load and show methods pass the same ID.
        /// </summary>
        public const string     c_SaveMeAdID = "save_me";
        public const string     c_CurrencyAdID = "currency";
        /// <summary>
        /// Coins granted per completed currency ad. The same number is inserted into the reward
        /// message, so changing it keeps both in step.
        /// </summary>
        private const int       c_RewardedAdsValue = 40;
        #endregion

        #region attributes
        private LocalizationManager m_LocalizationManager;
        private AdManager m_AdManager;
        #endregion

        /// <summary>
        /// GetComponent searches only this GameObject, so AdManager must sit beside this component
        /// or every ad method will hit a null reference.
        /// </summary>
        private void Awake()
        {
            m_LocalizationManager = SingletonMonoBehaviour<LocalizationManager>.Instance;
            m_AdManager = GetComponent<AdManager>();
        }

		void Start()
		{
		}

        /// <summary>
        /// Shows a three-choice native rate dialog, with each button paired with one of the
        /// callbacks below that records the choice.
        /// </summary>
        public void ShowRateAppPopup()
        {
            PrimitiveNative.Instance.Popups.ShowRatePopup(c_PlayStoreAppID,
                m_LocalizationManager.Localize(c_RateTitle),
                m_LocalizationManager.Localize(c_RateMessage),
                m_LocalizationManager.Localize(c_RateYesOption),
                RatedCallback,
                m_LocalizationManager.Localize(c_RateNeverOption),
                NotRatedCallback,
                m_LocalizationManager.Localize(c_RateLaterOption),
                LaterCallback);
        }

        /// <summary>
        /// Choosing to rate marks the game as rated in the profile, the same as choosing never;
        /// only the later choice leaves the profile untouched.
        /// </summary>
        void RatedCallback()
        {
            Analytics.LogAskRateNow();
            PlayerProfile.GetInstance().HasRatedGame();
        }

        void LaterCallback()
        {
            Analytics.LogAskRateLater();
        }

        void NotRatedCallback()
        {
            Analytics.LogAskRateNever();
            PlayerProfile.GetInstance().HasRatedGame();
        }

        /// <summary>
        /// Marks the game as rated before leaving the app, then opens a market: URI, which Android
        /// hands to the installed store app.
        /// </summary>
        public void Rate()
        {
            PlayerProfile.GetInstance().HasRatedGame();
            Analytics.LogRateIntent();
            Application.OpenURL("market://details?id=" + c_PlayStoreAppID);
        }


        /// <summary>
        /// TakeScreenshot is an enumerator, so it runs as a coroutine on this component. It
        /// captures the full screen size and hands the texture to the callback.
        /// </summary>
        public void ShareGame()
        {
            Analytics.LogShareIntentGame();
            StartCoroutine(ScreenshotHelper.TakeScreenshot(new IntVector2(Screen.width, Screen.height), ScreenshotHelper.ScreenshotMethod.ReadScreenToTexture, ShareGameScreenshotCallback));
        }

        /// <summary>
        /// Same capture as ShareGame, but the callback writes the current score into the caption.
        /// </summary>
        public void ShareScreenshot()
        {
            Analytics.LogShareIntentScore();
            StartCoroutine(ScreenshotHelper.TakeScreenshot(new IntVector2(Screen.width, Screen.height), ScreenshotHelper.ScreenshotMethod.ReadScreenToTexture, ShareGameOverScreenshotCallback));
        }

        /// <summary>
        /// Logs the name of the character last unlocked on the gacha screen, then captures the
        /// screen for the character caption.
        /// </summary>
        public void ShareCharacterScreenshot()
        {
            Analytics.LogShareIntentSkinUnlocked(GachaScreenBehaviour.LastUnlockedCharacterName);
            StartCoroutine(ScreenshotHelper.TakeScreenshot(new IntVector2(Screen.width, Screen.height), ScreenshotHelper.ScreenshotMethod.ReadScreenToTexture, ShareCharacterScreenshotCallback));
        }

        /// <summary>
        /// Shows the UI filter while the native share sheet is up, then schedules HideFilter
        /// instead of hiding it right away.
        /// </summary>
        private void ShareGameScreenshotCallback(Texture2D screenshot)
        {
            SingletonMonoBehaviour<UIBehaviour>.Instance.ShowFilter();
            // The caption key's store-URL placeholder is filled from GetStoreURL, and the text is
            // passed with LocalizationCase.Keep.
            string toShare = m_LocalizationManager.Localize(c_ShareGameMessage,
                                new Dictionary<string, string>()
                                    {
                                        {GameLocalization.c_StoreURL, GetStoreURL()},
                                    },
                                LocalizationCase.Keep);
            PrimitiveNative.Instance.SocialSharing.ShareImageWithCaption(m_LocalizationManager.Localize(c_ShareTitle),
                                                                         toShare,
                                                                         screenshot);

            StartCoroutine(HideFilter());
        }

        private void ShareGameOverScreenshotCallback(Texture2D screenshot)
        {
            SingletonMonoBehaviour<UIBehaviour>.Instance.ShowFilter();
            // Two placeholders are filled here: the score from ApplicationController.CurrentScore,
            // read when the screenshot callback runs, and the store URL.
            string toShare = m_LocalizationManager.Localize(c_ShareScoreMessage,
                                new Dictionary<string, string>()
                                    {
                                        {GameLocalization.c_Score, SingletonMonoBehaviour<ApplicationController>.Instance.CurrentScore.ToString()},
                                        {GameLocalization.c_StoreURL, GetStoreURL()},
                                    },
                                LocalizationCase.Keep);
            PrimitiveNative.Instance.SocialSharing.ShareImageWithCaption(m_LocalizationManager.Localize(c_ShareTitle),                                                                           
                                                                           toShare,
                                                                           screenshot);
            StartCoroutine(HideFilter());
        }

        private void ShareCharacterScreenshotCallback(Texture2D screenshot)
        {
            SingletonMonoBehaviour<UIBehaviour>.Instance.ShowFilter();
            // Same substitution as the game share, with only the store URL; the character name is
            // logged but not put in the caption.
            string toShare = m_LocalizationManager.Localize(c_ShareCharacterMessage,
                                new Dictionary<string, string>()
                                    {
                                        {GameLocalization.c_StoreURL, GetStoreURL()},
                                    },
                                LocalizationCase.Keep);
            PrimitiveNative.Instance.SocialSharing.ShareImageWithCaption(m_LocalizationManager.Localize(c_ShareTitle),
                                                                         toShare,
                                                                         screenshot);
            StartCoroutine(HideFilter());
        }

        /// <summary>
        /// WaitForSecondsRealtime ignores Time.timeScale, so the filter still disappears after two
        /// seconds even if the game is paused or slowed.
        /// </summary>
        private IEnumerator HideFilter()
        {
            yield return new WaitForSecondsRealtime(2f);
            SingletonMonoBehaviour<UIBehaviour>.Instance.HideFilter();
        }

        private string GetStoreURL()
        {
            // Fixed store address placed in every share caption, whatever the platform.
            return "store.example/app";
        }

        /// <summary>
        /// Builds a mailto: URI with a localized subject and a body that starts with two line
        /// breaks above the localized footer, leaving room for the user's message. Both parts are
        /// escaped before joining.
        /// </summary>
        public void ContactMail()
        {
            string mail = "contact@studio.example";
            string escapedSubject = MyEscapeURL(m_LocalizationManager.Localize(c_MailTitle));
            string escapedBody = MyEscapeURL("\n\n" + m_LocalizationManager.Localize(c_MailFooter));
            Application.OpenURL("mailto:" + mail + "?subject=" + escapedSubject + "&body=" + escapedBody);
        }

        /// <summary>EscapeURL does not encode spaces to %20 but to +, restore spaces.</summary>
        private string MyEscapeURL(string url)
        {
            // Form encoding already turns any literal plus sign into %2B, so this Replace only
            // rewrites the plus signs that stand for spaces.
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void OpenWebsite()
        {
            Application.OpenURL("http://www.studio.example");
        }

        /// <summary>
        /// Passes the URL straight to the OS without checking or escaping it.
        /// </summary>
        public void OpenURL( string url )
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Preloads under the currency placement that ShowCoinAd shows.
        /// </summary>
        public void LoadCoinAd()
        {
            m_AdManager.LoadAd(AdManager.AdType.RewardedVideo, c_CurrencyAdID);
        }

        /// <summary>
        /// The result callback is set before ShowAd so it is in place when the ad reports back;
        /// ShowSaveMeAd sets a different one the same way.
        /// </summary>
        public void ShowCoinAd()
        {
            m_AdManager.SetRewardCallback(CoinAdResult);
            m_AdManager.ShowAd(AdManager.AdType.RewardedVideo, c_CurrencyAdID);
        }

        /// <summary>
        /// A true result means the ad earned its reward: 40 coins are added and saved, and a popup
        /// shows the amount. Listeners see the new balance, since no position is given. A false
        /// result shows the skipped popup and grants nothing.
        /// </summary>
        private void CoinAdResult(bool result)
        {
            if(result)
            {
                PlayerProfile.GetInstance().AddCurrency(c_RewardedAdsValue);
                PrimitiveNative.Instance.Popups.ShowPopup(m_LocalizationManager.Localize(c_RewardedAdTitle),
                                                          m_LocalizationManager.Localize(c_RewardedAdMessage,
                                                                    new Dictionary<string, string>()
                                                                    {
                                                                        {GameLocalization.c_RewardedCoins, c_RewardedAdsValue.ToString()},
                                                                    }),
                                                          m_LocalizationManager.Localize(c_OKText));
            }
            else
            {
                PrimitiveNative.Instance.Popups.ShowPopup(m_LocalizationManager.Localize(c_RewardedAdSkipped),
                                                          m_LocalizationManager.Localize(c_RewardedAdSkippedMessage),
                                                          m_LocalizationManager.Localize(c_OKText));
            }
        }

        /// <summary>
        /// Error popup with Yes and No. Yes runs ShowCoinAd again; No has no callback.
        /// </summary>
        private void CoinAdError()
        {
            PrimitiveNative.Instance.Popups.ShowPopup(m_LocalizationManager.Localize(c_RewardedAdError),
                                                      m_LocalizationManager.Localize(c_RewardedAdErrorMessage),
                                                      m_LocalizationManager.Localize(c_RewardedAdYesMessage),
                                                      ShowCoinAd,
                                                      m_LocalizationManager.Localize(c_RewardedAdNoMessage));
        }

        /// <summary>
        /// Preloads the save-me placement that ShowSaveMeAd shows.
        /// </summary>
        public void LoadSaveMeAd()
        {
            m_AdManager.LoadAd(AdManager.AdType.RewardedVideo, c_SaveMeAdID);
        }

        /// <summary>
        /// Same flow as ShowCoinAd, routed to SaveMeAdResult.
        /// </summary>
        public void ShowSaveMeAd()
        {
            m_AdManager.SetRewardCallback(SaveMeAdResult);
            m_AdManager.ShowAd(AdManager.AdType.RewardedVideo, c_SaveMeAdID);
        }

        /// <summary>
        /// The last-chance decision is not sent right away; it reaches ApplicationController only
        /// from the popup's button callback. A watched ad resolves to Do and a skipped one to Skip,
        /// once the player dismisses the popup.
        /// </summary>
        private void SaveMeAdResult(bool result)
        {
            if (result)
            {
                PrimitiveNative.Instance.Popups.ShowPopup(m_LocalizationManager.Localize(c_LastChanceOKTitle),
                                                         m_LocalizationManager.Localize(c_LastChanceOKMessage),
                                                         m_LocalizationManager.Localize(c_OKText),
                                                         TriggerLastChance);
            }
            else
            {
                PrimitiveNative.Instance.Popups.ShowPopup(m_LocalizationManager.Localize(c_RewardedAdSkipped),
                                                       m_LocalizationManager.Localize(c_RewardedAdSkippedMessage),
                                                       m_LocalizationManager.Localize(c_OKText),
                                                       DenyLastChance);
            }
        }

        private void TriggerLastChance()
        {
            SingletonMonoBehaviour<ApplicationController>.Instance.SetLastChanceDecision(ApplicationController.LastChanceDecision.Do);
        }

        private void DenyLastChance()
        {
            SingletonMonoBehaviour<ApplicationController>.Instance.SetLastChanceDecision(ApplicationController.LastChanceDecision.Skip);
        }

        /// <summary>
        /// Opens the platform's native leaderboard UI.
        /// </summary>
        public void ShowLeaderboards()
        {
            PrimitiveNative.Instance.GameServices.ShowLeaderboards();
        }

    }
}
