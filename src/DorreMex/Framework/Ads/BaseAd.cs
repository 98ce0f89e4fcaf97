/*
 * Holds the state and event flow shared by every ad kind. The public Load, Show and Hide forward
 * to each subclass's _Load, _Show and _Hide, while provider callbacks enter through the protected
 * On handlers. Those handlers update the ready and loading flags, report seen and clicked ads to
 * AdManager, and pass an AdStatus to an optional custom receiver. When the subclass asks for it,
 * Update retries a failed load after a fixed wait.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public abstract class BaseAd
    {
        /// <summary>
        /// Wait in seconds after a load error before Update retries; counted down with
        /// Time.deltaTime.
        /// </summary>
        private const float s_TimeBetweenRequests = 10.0f;
        
        /// <summary>
        /// Tag of the last Show. OnShow and OnClick report it to analytics, and the reload after a
        /// full-screen ad closes reuses it.
        /// </summary>
        protected string m_Tag = AdManager.DEFAULT_TAG;
        
        protected AdManager m_Manager;
        protected AdManager.AdType m_AdType;

        /// <summary>
        /// m_Ready means loaded and showable. m_LoadInProgress blocks duplicate requests in each
        /// subclass's _Load until a success or error handler clears it.
        /// </summary>
        protected bool m_Ready;
        protected bool m_LoadInProgress;
        protected float m_WaitForRequestClock;

        /// <summary>
        /// ISBannerAd and ISRewardedVideoAd pass false, so Update never retries for them.
        /// </summary>
        private bool m_ShouldManageRequests;
        
        protected AdManager.AdCustomStatusReceiver m_CustomStatusReceiver;

        public BaseAd(AdManager manager, AdManager.AdType adType, bool shouldManageRequests)
        {
            m_Manager = manager;
            m_AdType = adType;
            m_ShouldManageRequests = shouldManageRequests;
        }

        protected abstract void _Load(string tag = AdManager.DEFAULT_TAG);
        protected abstract bool _Show(string tag = AdManager.DEFAULT_TAG);
        protected abstract void _Hide();

        public virtual void Update()
        {
            // The clock only becomes positive in OnLoadError, and once it reaches 0 or below it
            // stays there, so each error causes one retry. At 60 frames per second, 10 seconds is
            // about 600 frames before Load runs.
            if (m_ShouldManageRequests && !m_LoadInProgress && m_WaitForRequestClock > 0.0f)
            {
                m_WaitForRequestClock -= Time.deltaTime;
                if (m_WaitForRequestClock <= 0.0f)
                {
                    Load();
                }
            }
        }

        protected void WaitForNextRequest()
        {
            m_WaitForRequestClock = s_TimeBetweenRequests;
        }

        public void Load(string tag = AdManager.DEFAULT_TAG)
        {
            _Load(tag);
        }

        public bool Show(string tag = AdManager.DEFAULT_TAG)
        {
            // Stored before _Show so the tag is known even when the display happens later, as with
            // a banner shown on load.
            m_Tag = tag;
            return _Show(tag);
        }

        public void Hide()
        {
            _Hide();
        }

        public void SetCustomStatusReceiver(AdManager.AdCustomStatusReceiver receiver)
        {
            m_CustomStatusReceiver = receiver;
        }
        
        protected virtual void SendAdStatusNotification(AdManager.AdStatus status)
        {
            if (m_CustomStatusReceiver != null)
            {
                m_CustomStatusReceiver.Invoke(status);
            }
        }

        #region Ad Events event forwarders

        protected virtual void OnShow()
        {
            m_Manager.AdSeen(m_AdType, m_Tag);
            SendAdStatusNotification(AdManager.AdStatus.Show);
        }

        protected virtual void OnShowError(string error)
        {
            SendAdStatusNotification(AdManager.AdStatus.ShowError);
            Debug.LogErrorCat(new object[] { "[AdFlow] Ad ", m_AdType, " show error: ", error });
        }
        
        protected virtual void OnHide()
        {
            SendAdStatusNotification(AdManager.AdStatus.Hide);
        }

        protected virtual void OnClick()
        {
            m_Manager.AdClicked(m_AdType, m_Tag);
            SendAdStatusNotification(AdManager.AdStatus.Click);
        }

        protected virtual void OnLoadSuccess()
        {
            m_Ready = true;
            m_LoadInProgress = false;
            SendAdStatusNotification(AdManager.AdStatus.LoadSuccess);
        }

        /// <summary>
        /// A failed load leaves the ad not ready and starts the retry clock, which only has an
        /// effect when requests are managed.
        /// </summary>
        protected virtual void OnLoadError(string error)
        {
            m_Ready = false;
            m_LoadInProgress = false;
            SendAdStatusNotification(AdManager.AdStatus.LoadError);
            Debug.LogErrorCat(new object[] { "[AdFlow] Ad ", m_AdType, " load error: ", error });
            WaitForNextRequest();
        }

        #endregion

        public virtual string GetDebugInfo()
        {
            return $"[{m_AdType}] Ready: {m_Ready} | LoadInProgress: {m_LoadInProgress}({m_WaitForRequestClock:F2})\n";
        }
    }
}
