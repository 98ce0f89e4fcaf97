/*
 * Drives rewarded videos through the IronSource SDK, where readiness comes from the SDK's
 * availability rather than from explicit load requests. ProviderLoad sends nothing, the
 * availability event marks the ad loaded, and _Show and OnHide re-read isRewardedVideoAvailable.
 * The SDK's opened, closed, rewarded, clicked and show-failed events are routed to the base
 * handlers.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public class ISRewardedVideoAd : BaseRewardedVideoAd
    {
        public ISRewardedVideoAd(AdManager manager) : base(manager, false)
        {
            IronSource.Agent.init(m_Manager.ActivePlatform.GetAPIKey(), IronSourceAdUnits.REWARDED_VIDEO);
            IronSourceEvents.onRewardedVideoAdOpenedEvent += OnShow;
            IronSourceEvents.onRewardedVideoAdClosedEvent += OnHide;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnISAvailabilityChanged;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += OnISRewardSuccess;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnISShowError;
            IronSourceEvents.onRewardedVideoAdClickedEvent += OnISClicked;
        }

        protected override bool _Show(string tag = AdManager.DEFAULT_TAG)
        {
            // Readiness is taken from the SDK, so a video it doesn't have shows the not-ready popup.
            m_Ready = IronSource.Agent.isRewardedVideoAvailable();
            return base._Show(tag);
        }

        /// <summary>
        /// Nothing is requested here, yet _Load still sets m_LoadInProgress, which only
        /// OnLoadSuccess from the availability event clears.
        /// </summary>
        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
        }
        
        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            // Availability is checked again right before the SDK call; if the video is gone, only
            // an error is logged.
            if (!IronSource.Agent.isRewardedVideoAvailable())
            {
                Debug.LogError("Flow error in ad management!");
                return;
            }

            // The default tag means no placement; any other tag is sent as the placement name.
            if (tag == AdManager.DEFAULT_TAG)
            {
                IronSource.Agent.showRewardedVideo();
            }
            else
            {
                IronSource.Agent.showRewardedVideo(tag);
            }
        }

        protected override void OnHide()
        {
            base.OnHide();

            // Replaces the false set by the base OnHide with the SDK's current availability, so a
            // video already on hand can be shown at once.
            m_Ready = IronSource.Agent.isRewardedVideoAvailable();
        }

        private void OnISAvailabilityChanged(bool available)
        {
            // A change to unavailable is ignored here, since _Show reads the SDK before each show
            // anyway.
            if (available)
            {
                OnLoadSuccess();
            }
        }

        private void OnISLoadError(IronSourceError e)
        {
            OnLoadError($"Code {e.getCode()} - {e.getErrorCode()}: {e.getDescription()}");
        }

        private void OnISRewardSuccess(IronSourcePlacement p)
        {
            OnRewardSuccess();
        }

        private void OnISClicked(IronSourcePlacement p)
        {
            OnClick();
        }

        private void OnISShowError(IronSourceError e)
        {
            OnShowError($"Code {e.getCode()} - {e.getErrorCode()}: {e.getDescription()}");
        }
    }
}
