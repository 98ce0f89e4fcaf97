/*
 * Adapts the IronSource interstitial unit to the video interstitial base class. The SDK is
 * initialised in the constructor and its static callbacks feed the base class's handlers, which in
 * turn call the load and show overrides here.
 */
namespace DorreMex.Framework.Ads
{
    public class ISVideoInterstitialAd : BaseVideoInterstitialAd
    {
        public ISVideoInterstitialAd(AdManager manager, int interstitialMaxCount, int interstitialEvery) : base(manager, true, interstitialMaxCount, interstitialEvery)
        {
            IronSource.Agent.init(m_Manager.ActivePlatform.GetAPIKey(), IronSourceAdUnits.INTERSTITIAL);

            //Add Delegates
            IronSourceEvents.onInterstitialAdReadyEvent += OnLoadSuccess;
            // The events are static and shared with the static interstitial wrapper, so every
            // instance of either class gets each interstitial callback.
            IronSourceEvents.onInterstitialAdLoadFailedEvent += OnISLoadError;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += OnShow;
            IronSourceEvents.onInterstitialAdShowFailedEvent += OnISShowError;
            IronSourceEvents.onInterstitialAdClickedEvent += OnClick;
            IronSourceEvents.onInterstitialAdClosedEvent += OnHide;
        }

        #region IronSource Delegates

        private void OnISLoadError(IronSourceError e)
        {
            OnLoadError("Code " + e.getCode() + " - " + e.getErrorCode() + ": " + e.getDescription());
        }

        private void OnISShowError(IronSourceError e)
        {
            // Show failures reach the base class as one string: "Code <code> - <error code>:
            // <description>".
            OnShowError("Code " + e.getCode() + " - " + e.getErrorCode() + ": " + e.getDescription());
        }

        #endregion

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            IronSource.Agent.loadInterstitial();
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            // The readiness check guards the show. When no ad is loaded, the method logs and
            // returns, and no show callback follows.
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
