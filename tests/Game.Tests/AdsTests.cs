/*
 * Tests how AdManager paces video interstitials. CreateAdManager clears the shared player, ad,
 * prefs and profile state, then adds AdManager to an inactive object so the setup delegate can set
 * its fields before the component wakes. It then runs one frame. The test checks that inside the
 * full-screen gap only every third request shows an ad, and that the close callback fires one
 * frame later. Once the gap has passed, the very next request shows.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DorreMex.Framework.Ads;
using DorreMex.Framework.Extensions;
using DorreMex.HappySliders;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class AdsTests
    {
        private static AdManager CreateAdManager(Action<AdManager> setup)
        {
            Player.Reset();
            IronSourceStandIn.Reset();
            PlayerPrefs.DeleteAll();
            PlayerProfile.GetInstance().Initialize();
            GameObject owner = new GameObject("Ads");
            // The object stays inactive until setup has run, so AdManager only wakes after its
            // fields hold the test's values.
            owner.SetActive(false);
            owner.AddComponent<IronSourcePlatform>();
            AdManager ads = owner.AddComponent<AdManager>();
            setup(ads);
            owner.SetActive(true);
            Player.Frame(0.02f);
            return ads;
        }

        [Fact]
        public void VideoInterstitialShowsOnEveryThirdTryWithinTheGapAndOnTheFirstTryAfterIt()
        {
            AdManager ads = CreateAdManager(a => { a.m_EnableVideoInterstitials = true; a.m_VideoInterstitialEvery = 3; });
            int closed = 0;
            ads.SetInterstitialCallback(() => ++closed);

            Assert.False(ads.ShowAd(AdManager.AdType.VideoInterstitial));
            Assert.False(ads.ShowAd(AdManager.AdType.VideoInterstitial));
            Assert.True(ads.ShowAd(AdManager.AdType.VideoInterstitial));
            Assert.Equal(0, closed);
            Player.Frame(0.02f);
            Assert.Equal(1, closed);

            // Timestamps are whole seconds, so the loop sleeps until the second rolls over; that
            // puts the 0.5 s gap surely behind the last close before the next request.
            ads.m_TimeBetweenFullScreenAds = 0.5f;
            int closedAt = DateTime.Now.ToTimestamp();
            while (DateTime.Now.ToTimestamp() == closedAt)
            {
                Thread.Sleep(20);
            }
            Assert.True(ads.ShowAd(AdManager.AdType.VideoInterstitial));
            Player.Frame(0.02f);
            Assert.Equal(2, closed);
        }

    }
}
