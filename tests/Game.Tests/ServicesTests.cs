/*
 * Exercises localization and music through their components. The game-over screen fills a
 * localized text with a level number, and the localization manager substitutes named variables.
 * The music manager is then run frame by frame until its loop wraps and the audible stems change.
 */
using System.Collections.Generic;
using System.Linq;
using DorreMex.Framework.Audio;
using DorreMex.Framework.Localization;
using DorreMex.HappySliders;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ServicesTests
    {
        [Fact]
        public void LocalizedTextInsertsItsVariableAndShowsUpperCaseUnlessKept()
        {
            Player.Reset();
            GameObject owner = new GameObject("GameOver");
            LocalizationManager localization = owner.AddComponent<LocalizationManager>();
            GameOverScreenBehaviour screen = owner.AddComponent<GameOverScreenBehaviour>();
            screen.m_BestText = new GameObject("Best").AddComponent<LocalizedText>();
            screen.m_BestText.m_TextID = "text_UI_BestLevel";

            screen.SetNewBestText(12);

            // The screen inserts 12 into the text and shows it upper-cased, while
            // LocalizationCase.Keep below replaces STOREURL and leaves the case as written.
            Assert.Equal("BEST: LEVEL 12", screen.m_BestText.text);
            Assert.Equal("Come slide on the ice with me! store.example/app", localization.Localize("text_Native_ShareMessage1",
                new Dictionary<string, string> { { "STOREURL", "store.example/app" } }, LocalizationCase.Keep));
        }

        [Fact]
        public void MusicManagerChangesTheAudibleStemsWhenTheLoopWraps()
        {
            Player.Reset();
            GameObject owner = new GameObject("Music");
            // The owner stays inactive until all four stems are added, so the components find the
            // clips when they are enabled.
            owner.SetActive(false);
            SoundManager sound = owner.AddComponent<SoundManager>();
            for (int i = 0; i < 4; i++)
            {
                // Each stem is 44100 samples at 44100 Hz, one second long. Seven 0.1 s frames
                // after the reset stay short of it, and four more cross it, wrapping the loop.
                sound.m_MusicStems.Add(AudioClip.Create("Stem" + i, 44100, 1, 44100, false));
            }
            MusicManager music = owner.AddComponent<MusicManager>();
            owner.SetActive(true);
            Player.Frame(0.1f);
            music.ResetMusic();
            music.NotifyLevelReached(6);
            List<AudioSource> stems = sound.GetAudioSources(SoundManager.AudioType.Music);

            for (int i = 0; i < 7; i++)
            {
                Player.Frame(0.1f);
            }
            Assert.Equal(new[] { 1f, 1f, 0f, 0f }, stems.Select(s => s.volume));

            for (int i = 0; i < 4; i++)
            {
                Player.Frame(0.1f);
            }
            Assert.Contains(music.CurrentGroup, new[] { 1, 2 });
            Assert.Equal(1f, stems[3].volume);
            Assert.Equal(1f, stems[1].volume + stems[2].volume);
        }
    }
}
