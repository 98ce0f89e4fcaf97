using System;
using System.IO;
using System.Reflection;
using DorreMex.Framework.Save;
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
            string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json");
            PlayerPrefs.DeleteAll();
            PlayerProfile profile = PlayerProfile.GetInstance();
            Assert.Same(profile, BasePlayerProfile.Instance);
            profile.Initialize();
            profile.NewSession();
            profile.AddCurrency(120);
            profile.SpendCurrency(20);
            profile.UnlockCharacter("Fox", false);
            profile.SetAndSaveBestScore(30);
            profile.SetAndSaveBestScore(12);
            profile.RemoveAds();
            // Changed in memory only: the file keeps the saved 100.
            PlayerPrefs.SetInt("SoftCurrency", 999);
            Assert.True(File.Exists(path));

            UnityEngine.StandIn.Player.ReloadPlayerPrefs();
            profile.Initialize();

            Assert.Equal(100, profile.SoftCurrency);
            Assert.Equal(120, profile.CurrencyLifetime);
            Assert.True(profile.HasUnlockedCharacter("Penguin"));
            Assert.True(profile.HasUnlockedCharacter("Fox"));
            Assert.True(profile.IsNewCharacter("Fox"));
            Assert.Equal(30, profile.BestScore);
            Assert.Equal(1, profile.Sessions);
            Assert.True(profile.AdsRemoved);
            Assert.True(profile.ShouldAskToRate);
            PlayerPrefs.DeleteAll();
        }

        [Fact]
        public void ScriptableObjectExtendedLoadsFieldsByPath()
        {
            var lite = new GameObject("FoxLite");
            var full = new GameObject("Fox");
            UnityEngine.StandIn.Player.RegisterResource("Characters/FoxLite", lite);
            UnityEngine.StandIn.Player.RegisterResource("Characters/Fox", full);
            var data = ScriptableObject.CreateInstance<CharacterData>();
            SetPath(data, "m_LitePrefabPath", "Characters/FoxLite");
            SetPath(data, "m_CharacterPrefabPath", "Characters/Fox");

            data.Load("LitePrefab", false);
            Assert.Same(lite, data.LitePrefab);
            Assert.Null(data.CharacterPrefab);

            data.Load(null, true);
            Assert.Same(full, data.CharacterPrefab);
            data.Unload(null);
            Assert.Null(data.LitePrefab);
            Assert.Null(data.CharacterPrefab);
        }

        private static void SetPath(CharacterData data, string field, string path)
        {
            typeof(CharacterData).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, path);
        }
    }
}
