using System;
using System.Collections.Generic;
using System.IO;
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

        [Fact]
        public void RewardedVideoRewardsOnlyWhenWatchedAndReachesTheNetworkUnderItsPlacement()
        {
            AdManager ads = CreateAdManager(a => a.m_EnableRewardedAds = true);
            List<bool> rewards = new List<bool>();
            ads.SetRewardCallback(rewards.Add);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.True(ads.ShowAd(AdManager.AdType.RewardedVideo, "save_me"));
                Player.Frame(0.02f);
                IronSourceStandIn.WatchNextRewardedVideo = true;
                Assert.True(ads.ShowAd(AdManager.AdType.RewardedVideo, "save_me"));
                Player.Frame(0.02f);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(new[] { false, true }, rewards);
            Assert.Contains("rewarded video (save_me)", output.ToString());
        }
    }
}
