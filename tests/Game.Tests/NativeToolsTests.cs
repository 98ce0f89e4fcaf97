using System;
using System.Collections.Generic;
using System.Reflection;
using DorreMex.Example;
using DorreMex.Framework.Localization;
using DorreMex.Framework.NativeTools;
using DorreMex.HappySliders;
using PhoneStandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class NativeToolsTests
    {
        [Fact]
        public void SaveMeFlowDecidesTheLastChanceOnlyWhenTheDialogButtonIsPressed()
        {
            Player.Reset();
            Phone.Reset();
            IronSourceStandIn.Reset();
            PlayerPrefs.DeleteAll();
            PlayerProfile.GetInstance().Initialize();
            GameScene scene = GameScene.Build();
            NativeToolsHelper native = scene.Application.GetComponent<NativeToolsHelper>();
            FieldInfo decision = typeof(ApplicationController).GetField("m_LastChanceDecision", BindingFlags.NonPublic | BindingFlags.Instance);

            IronSourceStandIn.WatchNextRewardedVideo = true;
            native.ShowSaveMeAd();
            scene.Frame();
            Assert.Equal("LAST CHANCE", Phone.OpenDialog.Title);
            Assert.Equal(ApplicationController.LastChanceDecision.None, decision.GetValue(scene.Application));
            Phone.PressButton(0);
            Assert.Equal(ApplicationController.LastChanceDecision.Do, decision.GetValue(scene.Application));

            scene.Application.SetLastChanceDecision(ApplicationController.LastChanceDecision.None);
            native.ShowSaveMeAd();
            scene.Frame();
            Assert.Equal(new[] { "OK" }, Phone.OpenDialog.Buttons);
            Assert.Equal(ApplicationController.LastChanceDecision.None, decision.GetValue(scene.Application));
            Phone.PressButton(0);
            Assert.Equal(ApplicationController.LastChanceDecision.Skip, decision.GetValue(scene.Application));
            Assert.Null(Phone.OpenDialog);
        }

        [Fact]
        public void OpeningAGiftAddsItsCoinsAndSchedulesOneReminderForTheNextGift()
        {
            Player.Reset();
            Phone.Reset();
            PlayerPrefs.DeleteAll();
            PlayerProfile profile = PlayerProfile.GetInstance();
            profile.Initialize();
            GameObject owner = new GameObject("Gifts");
            owner.SetActive(false);
            owner.AddComponent<LocalizationManager>();
            owner.AddComponent<PrimitiveNative>();
            GiftManager gifts = owner.AddComponent<GiftManager>();
            GiftData gift = ScriptableObject.CreateInstance<GiftData>();
            gift.WaitingTime = 3600;
            gift.WeightedGifts = new List<GiftData.WeightedGift> { new GiftData.WeightedGift { Weight = 1, Value = 25 } };
            gifts.m_Gifts = new List<GiftData> { gift };
            owner.SetActive(true);
            int coins = profile.SoftCurrency;

            gifts.OpenGift(owner.transform);
            gifts.OpenGift(owner.transform);

            Assert.Equal(coins + 25, profile.SoftCurrency);
            PhoneNotification reminder = Assert.Single(Phone.Notifications.Values);
            Assert.Equal("A GIFT IS WAITING", reminder.Title);
            Assert.InRange((reminder.FireTime - DateTime.Now).TotalSeconds, 3590, 3600);
        }
    }
}
