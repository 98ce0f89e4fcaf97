/*
 * Fixes the ad type to StaticInterstitial and the video flag to false, leaving the load and show
 * calls to a provider subclass.
 */
namespace DorreMex.Framework.Ads
{
    public abstract class BaseStaticInterstitialAd : BaseInterstitialAd
    {
        public BaseStaticInterstitialAd(AdManager manager, bool shouldManageRequests, int interstitialMaxCount, int interstitialEvery) 
            : base(manager, AdManager.AdType.StaticInterstitial, shouldManageRequests, false, interstitialMaxCount, interstitialEvery)
        {
        }
    }
}
