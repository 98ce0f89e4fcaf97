/*
 * Decides whether a loaded interstitial may appear. It must be ready and under its max count, and
 * either AdManager's time gap since the last full-screen ad has passed or enough show attempts
 * have piled up. Closing the ad restarts the shared spacing through AdManager, runs the close
 * callback and starts loading the next ad.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public abstract class BaseInterstitialAd : BaseAd
    {
        protected abstract void ProviderLoad(string tag = AdManager.DEFAULT_TAG);
        protected abstract void ProviderShow(string tag = AdManager.DEFAULT_TAG);
        
        protected int m_InterstitialMaxCount;
        protected int m_InterstitialEvery;
        /// <summary>
        /// m_InterstitialsShown counts displays for the max-count rule.
        /// m_InterstitialTriesSinceLast counts attempts for the every-N rule and is reset by
        /// AdManager.NotifyFullScreenAdDisplayed.
        /// </summary>
        protected int m_InterstitialsShown;
        protected int m_InterstitialTriesSinceLast;
        protected bool m_IsVideo;

        protected Action m_Callback;

        public BaseInterstitialAd(AdManager manager, AdManager.AdType adType, bool shouldManageRequests, bool isVideoInterstitial, int interstitialMaxCount, int interstitialEvery) 
            : base(manager, adType, shouldManageRequests)
        {
            m_InterstitialMaxCount = interstitialMaxCount;
            m_InterstitialEvery = interstitialEvery;
            
            m_IsVideo = isVideoInterstitial;
        }
        
        /// <summary>
        /// Sets callback method for when interstitial is closed
        /// </summary>
        public void SetCallback(Action callback)
        {
            m_Callback = callback;
        }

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
            if (m_Ready && CheckViewCountCondition())
            {
                // The short-circuit order matters: when the time check passes,
                // CheckInterstitialEveryCondition is not called and the attempt counter does not
                // grow. With every set to 3 and the gap not yet elapsed, attempts 1 and 2 return
                // false and attempt 3 shows.
                if (CheckTimeCondition() || CheckInterstitialEveryCondition())
                {
                    // Counted when the display is requested, before the provider confirms it.
                    ++m_InterstitialsShown;
                    ProviderShow(tag);
                    return true;
                }
            }

            return false;
        }

        protected override void _Hide()
        {
            Debug.LogWarning("Interstitials cannot be manually hidden");
        }

        public void ChangeInterstitialEvery(int value)
        {
            m_InterstitialEvery = value;
        }

        internal void ResetInterstitialEvery()
        {
            m_InterstitialTriesSinceLast = 0;
        }
        
        protected bool CheckViewCountCondition()
        {
            // 0 means unlimited. With a max of 2, the third request is refused for the rest of
            // this instance's life.
            return m_InterstitialMaxCount == 0 || m_InterstitialsShown < m_InterstitialMaxCount;
        }
        
        protected bool CheckInterstitialEveryCondition()
        {
            ++m_InterstitialTriesSinceLast;
            return m_InterstitialEvery > 0 && m_InterstitialTriesSinceLast >= m_InterstitialEvery;
        }
        
        protected bool CheckTimeCondition()
        {
            return m_Manager.CheckFullScreenTimeCondition();
        }
        
        protected override void OnHide()
        {
            base.OnHide();
            
            m_Manager.NotifyFullScreenAdDisplayed();

            m_Callback?.Invoke();
            
            // m_Ready is cleared before Load because _Load only sends a request when the ad is
            // neither ready nor already loading.
            m_Ready = false;
            Load(m_Tag);
        }
    }
}
