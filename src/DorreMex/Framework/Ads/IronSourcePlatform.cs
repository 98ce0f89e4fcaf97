/*
 * Selects IronSource as the ad provider: its factory methods build the IronSource ad classes, with
 * banners at the bottom in smart size. Initialize and PostInitialization do nothing here, because
 * each ad initializes its own SDK unit in its constructor with the key from GetAPIKey.
 * OnApplicationPause forwards Unity's pause message to the SDK.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public class IronSourcePlatform : AdPlatform
    {
        [SerializeField]
        private string m_IronSourceAndroidAppKey;
        [SerializeField]
        private string m_IronSourceiOSAppKey;

        private void OnApplicationPause(bool pause)
        {
            IronSource.Agent.onApplicationPause(pause);
        }

        public override void Initialize()
        {
        }

        public override void PostInitialization()
        {
        }

        public override string GetAPIKey()
        {
            // Ad constructors pass this value to IronSource.Agent.init.
            return m_IronSourceAndroidAppKey;
        }

        /// <summary>
        /// Returns null after a warning; the IronSource ads use the app key, not unit ids.
        /// </summary>
        public override string GetAdUnitID(AdManager.AdType adType)
        {
            Debug.LogWarning("There is no reason to call GetAdUnitID with IronSource");
            return null;
        }

        public override BaseBannerAd CreateBanner(AdManager manager)
        {
            return new ISBannerAd(manager, IronSourceBannerPosition.BOTTOM, IronSourceBannerSize.SMART_BANNER);
        }

        public override BaseRewardedVideoAd CreateRewardedVideo(AdManager manager)
        {
            return new ISRewardedVideoAd(manager);
        }

        public override BaseStaticInterstitialAd CreateStaticInterstitial(AdManager manager, int interstitialMaxCount, int interstitialEvery)
        {
            return new ISStaticInterstitialAd(manager, interstitialMaxCount, interstitialEvery);
        }

        public override BaseVideoInterstitialAd CreateVideoInterstitial(AdManager manager, int interstitialMaxCount, int interstitialEvery)
        {
            return new ISVideoInterstitialAd(manager, interstitialMaxCount, interstitialEvery);
        }
    }
}
