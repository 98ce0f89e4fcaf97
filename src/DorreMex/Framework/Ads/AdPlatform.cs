/*
 * Defines the provider-specific side that AdManager relies on. AdManager calls Initialize before
 * asking for any ad, creates each enabled type through the matching Create method, and calls
 * PostInitialization once all of them exist. The factories receive the manager so each ad can
 * report back to it, and the interstitial factories also get the max-count and every-N limits.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public abstract class AdPlatform : MonoBehaviour
    {
        public abstract void Initialize();
        public abstract void PostInitialization();
        public abstract string GetAPIKey();
        public abstract string GetAdUnitID(AdManager.AdType adType);
        public abstract BaseBannerAd CreateBanner(AdManager manager);
        public abstract BaseStaticInterstitialAd CreateStaticInterstitial(AdManager manager, int interstitialMaxCount, int interstitialEvery);
        public abstract BaseVideoInterstitialAd CreateVideoInterstitial(AdManager manager, int interstitialMaxCount, int interstitialEvery);
        public abstract BaseRewardedVideoAd CreateRewardedVideo(AdManager manager);
    }
}
