/*
 * Fixes the ad type to VideoInterstitial and the video flag to true; otherwise it behaves like any
 * BaseInterstitialAd.
 */
namespace DorreMex.Framework.Ads
{
    public abstract class BaseVideoInterstitialAd : BaseInterstitialAd
    {
        public BaseVideoInterstitialAd(AdManager manager, bool shouldManageRequests, int interstitialMaxCount, int interstitialEvery) 
            : base(manager, AdManager.AdType.VideoInterstitial, shouldManageRequests, true, interstitialMaxCount, interstitialEvery)
        {
        }
    }
}
