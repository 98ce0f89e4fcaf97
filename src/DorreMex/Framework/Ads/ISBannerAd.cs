/*
 * Connects the banner flow to the IronSource SDK. The constructor initializes the banner unit with
 * the platform's API key and subscribes the SDK's banner events to the BaseAd handlers, and
 * Destroy removes those subscriptions. Load, show and hide map to loadBanner, displayBanner and
 * hideBanner, using the size and position the platform chose.
 */
namespace DorreMex.Framework.Ads
{
    public class ISBannerAd : BaseBannerAd
    {
        private IronSourceBannerPosition m_Position;
        private IronSourceBannerSize m_Size;
        
        public ISBannerAd(AdManager manager, IronSourceBannerPosition position, IronSourceBannerSize size)
            : base(manager, false)
        {
            m_Position = position;
            m_Size = size;
            
            IronSource.Agent.init(m_Manager.ActivePlatform.GetAPIKey(), IronSourceAdUnits.BANNER);
            // These events are reached through the IronSourceEvents type, so the handlers stay
            // attached until Destroy removes them.
            IronSourceEvents.onBannerAdLoadedEvent += OnLoadSuccess;
            IronSourceEvents.onBannerAdLoadFailedEvent += OnISLoadError;
            IronSourceEvents.onBannerAdClickedEvent += OnClick;
            IronSourceEvents.onBannerAdScreenPresentedEvent += OnShow;
            IronSourceEvents.onBannerAdScreenDismissedEvent += OnHide;
        }

        /// <summary>
        /// Hides first so m_Shown is cleared before the SDK banner is destroyed, then stops
        /// listening to the SDK's events.
        /// </summary>
        public override void Destroy()
        {
            Hide();
            IronSource.Agent.destroyBanner();
            IronSourceEvents.onBannerAdLoadedEvent -= OnLoadSuccess;
            IronSourceEvents.onBannerAdLoadFailedEvent -= OnISLoadError;
            IronSourceEvents.onBannerAdClickedEvent -= OnClick;
            IronSourceEvents.onBannerAdScreenPresentedEvent -= OnShow;
            IronSourceEvents.onBannerAdScreenDismissedEvent -= OnHide;
        }

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            // The tag is not used; the SDK gets only the size and position.
            IronSource.Agent.loadBanner(m_Size, m_Position);
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            IronSource.Agent.displayBanner();
        }
        
        protected override void ProviderHide()
        {
            IronSource.Agent.hideBanner();
        }

        private void OnISLoadError(IronSourceError e)
        {
            // Flattens the SDK error into one string for the shared error log and retry path.
            OnLoadError($"Code {e.getCode()} - {e.getErrorCode()}: {e.getDescription()}");
        }
    }
}
