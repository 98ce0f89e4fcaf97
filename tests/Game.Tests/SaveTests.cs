/*
 * Round-trips the player profile through PlayerPrefs: changes made through the profile are saved,
 * the prefs are reloaded from their file, and Initialize reads them back.
 */
using DorreMex.HappySliders;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class SaveTests
    {
        public SaveTests()
        {
            UnityEngine.StandIn.Player.Reset();
        }

        [Fact]
        public void ProfileComesBackFromThePlayerPrefsFile()
        {
            // Prefs are cleared at both the start and the end, so no other test sees this profile.
            PlayerPrefs.DeleteAll();
            PlayerProfile profile = PlayerProfile.GetInstance();
            profile.Initialize();
            profile.NewSession();
            profile.AddCurrency(120);
            profile.SpendCurrency(20);
            profile.UnlockCharacter("Fox", false);
            profile.SetAndSaveBestScore(30);
            profile.SetAndSaveBestScore(12);
            profile.RemoveAds();

            UnityEngine.StandIn.Player.ReloadPlayerPrefs();
            profile.Initialize();

            // 120 earned minus 20 spent leaves 100, while the lifetime total counts only what was
            // earned. Penguin is unlocked without any call, and the best score stays 30 because 12
            // is lower.
            Assert.Equal(100, profile.SoftCurrency);
            Assert.Equal(120, profile.CurrencyLifetime);
            Assert.True(profile.HasUnlockedCharacter("Penguin"));
            Assert.True(profile.HasUnlockedCharacter("Fox"));
            Assert.True(profile.IsNewCharacter("Fox"));
            Assert.Equal(30, profile.BestScore);
            Assert.Equal(1, profile.Sessions);
            Assert.True(profile.AdsRemoved);
            PlayerPrefs.DeleteAll();
        }
    }
}
