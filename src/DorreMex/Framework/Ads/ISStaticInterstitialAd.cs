/*
 * Wraps the IronSource SDK as a static interstitial ad. The constructor initialises the SDK for
 * interstitials and routes its static callbacks to the base class's load, show, click and hide
 * handlers, while the base class drives loading and showing through the two provider overrides.
 */
namespace DorreMex.Framework.Ads
{
    public class ISStaticInterstitialAd : BaseStaticInterstitialAd
    {
        public ISStaticInterstitialAd(AdManager manager, int interstitialMaxCount, int interstitialEvery) : base(manager, true, interstitialMaxCount, interstitialEvery)
        {
            IronSource.Agent.init(m_Manager.ActivePlatform.GetAPIKey(), IronSourceAdUnits.INTERSTITIAL);

            //Add Delegates
            IronSourceEvents.onInterstitialAdReadyEvent += OnLoadSuccess;
            // The IronSource events are static, so every constructed instance receives each
            // interstitial callback; errors go through the two adapters below, which turn the SDK
            // error into text.
            IronSourceEvents.onInterstitialAdLoadFailedEvent += OnISLoadError;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += OnShow;
            IronSourceEvents.onInterstitialAdShowFailedEvent += OnISShowError;
            IronSourceEvents.onInterstitialAdClickedEvent += OnClick;
            IronSourceEvents.onInterstitialAdClosedEvent += OnHide;
        }

        #region IronSource Delegates

        private void OnISLoadError(IronSourceError e)
        {
            // The message reads "Code <code> - <error code>: <description>".
            OnLoadError("Code " + e.getCode() + " - " + e.getErrorCode() + ": " + e.getDescription());
        }

        private void OnISShowError(IronSourceError e)
        {
            OnShowError("Code " + e.getCode() + " - " + e.getErrorCode() + ": " + e.getDescription());
        }

        #endregion

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            IronSource.Agent.loadInterstitial();
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            // Showing before the SDK reports an ad as ready logs an error and returns without
            // calling any show method.
            if (!IronSource.Agent.isInterstitialReady())
            {
                UnityEngine.Debug.LogError("Flow error in ad management!");
                return;
            }

            if (tag == AdManager.DEFAULT_TAG)
            {
                IronSource.Agent.showInterstitial();
            }
            else
            {
                IronSource.Agent.showInterstitial(tag);
            }
        }
    }
}
