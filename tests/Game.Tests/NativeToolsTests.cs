using System;
using System.Collections.Generic;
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
