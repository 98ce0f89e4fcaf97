/*
 * Shows a rewarded video when one is loaded and tells the game whether to grant the reward. The
 * provider calls OnRewardSuccess during playback, and OnHide later passes that flag to the reward
 * callback. Show on an ad that is not ready starts a load and shows a native popup instead, with
 * localized texts when a LocalizationManager exists and English defaults otherwise.
 */
using System;
using DorreMex.Framework.Localization;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.Ads
{
    public abstract class BaseRewardedVideoAd : BaseAd
    {
        /// <summary>
        /// Set by OnRewardSuccess and cleared after each close, so a reward earned in one video
        /// never carries into the next.
        /// </summary>
        private bool m_ShouldReward;

        private const string c_OKText = "text_Native_OK";
        private const string c_RewardedAdSkipped = "text_Native_AdSkipped";
        private const string c_RewardedAdSkippedMessage = "text_Native_AdSkippedMessage";
        private const string c_RewardedAdError = "text_Native_AdError";
        private const string c_RewardedAdErrorMessage = "text_Native_AdErrorMessage";

        private Action<bool> m_RewardCallback;

        public BaseRewardedVideoAd(AdManager manager, bool shouldManageRequests) 
            : base(manager, AdManager.AdType.RewardedVideo, shouldManageRequests)
        {
        }
        
        protected abstract void ProviderLoad(string tag = AdManager.DEFAULT_TAG);
        protected abstract void ProviderShow(string tag = AdManager.DEFAULT_TAG);

        protected override void _Load(string tag = AdManager.DEFAULT_TAG)
        {
            if (!m_LoadInProgress && !m_Ready)
            {
                ProviderLoad(tag);
                m_LoadInProgress = true;
            }
        }

        protected override bool _Show(string tag = AdManager.DEFAULT_TAG)
        {
            if (m_Ready)
            {
                ProviderShow(tag);
                return true;
            }
            else
            {
                // Starting a load here lets a later Show find a video ready.
                _Load(tag);
                string title = "Ad Error";
                string message = "Ad failed to show. Check your internet connection and please try again later.";
                string okButtonText = "OK";
                // Without a LocalizationManager the popup still appears, using the English strings
                // above.
                if (SingletonMonoBehaviour<LocalizationManager>.IsCreated())
                {
                    LocalizationManager lm = LocalizationManager.Instance;
                    title = lm.Localize(c_RewardedAdError);
                    message = lm.Localize(c_RewardedAdErrorMessage);
                    okButtonText = lm.Localize(c_OKText);
                }
                PrimitiveNative.Instance.Popups.ShowPopup(title, message, okButtonText, null);

                return false;
            }
        }

        protected override void _Hide()
        {
            Debug.LogWarning("Rewarded videos cannot be manually hidden");
        }
        
        /// <summary>
        /// Sets callback method for when rewarded video is closed and reward status is sent
        /// </summary>
        public void SetRewardCallback(Action<bool> callback)
        {
            m_RewardCallback = callback;
        }
        
        protected override void OnHide()
        {
            // The order is: status receiver first, then the full-screen spacing restart, then the
            // reward callback with the flag, and only then the reset and reload.
            base.OnHide();
            
            m_Manager.NotifyFullScreenAdDisplayed();

            m_RewardCallback?.Invoke(m_ShouldReward);
            
            m_Ready = false;
            m_ShouldReward = false;
            Load(m_Tag);
        }

        internal void OnRewardSuccess()
        {
            m_ShouldReward = true;
        }
        
    }
}
