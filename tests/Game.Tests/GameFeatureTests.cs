// Shop, gacha, achievements, gifts, purchases, ads, phone features, sound, reminder, coin display and analytics
// through the example's scene, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorreMex.Example;
using DorreMex.Framework.Audio;
using DorreMex.HappySliders;
using PhoneStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test; it puts back the console writer and the
    /// PLAYERPREFS_PATH value saved at construction, and clears purchase payment and prefs.
    /// </summary>
    [Collection("Engine")]
    public class GameFeatureTests : IDisposable
    {
        private const string c_GiftReady = "YOUR GIFT IS READY!";
        private const string c_GachaOpen = "TRY YOUR LUCK FOR A NEW CHARACTER!";
        /// <summary>
        /// Each loop step in PlayToDefeat swipes in the next of these four directions.
        /// </summary>
        private static readonly Vector2[] s_Directions = { Vector2.up, Vector2.left, Vector2.down, Vector2.right };

        private readonly string m_PrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
        private readonly TextWriter m_Console = Console.Out;
        /// <summary>
        /// The writer is replaced by Relaunch, so Output holds only what the newest launch wrote to
        /// the console.
        /// </summary>
        private StringWriter m_Output = new StringWriter();
        private GameScene m_Scene;

        public GameFeatureTests()
        {
            // For the test's duration, PLAYERPREFS_PATH names a file in the temp folder.
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "GameFeatureTests.json"));
            Console.SetOut(m_Output);
        }

        public void Dispose()
        {
            Console.SetOut(m_Console);
            StandInStore.PayPurchases = false;
            PlayerPrefs.DeleteAll();
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", m_PrefsPath);
        }

        #region Helpers
        private static PlayerProfile Profile
        {
            get { return PlayerProfile.GetInstance(); }
        }

        private string Screen
        {
            // The tests compare this name with screen names such as "Game", "GameOver" and
            // "LastChance".
            get { return m_Scene.Flow.GetCurrentScreen().name; }
        }

        private string Output
        {
            get { return m_Output.ToString(); }
        }

        /// <summary>
        /// A returning player (tutorial done) with these coins, the gift either ready or just opened.
        /// </summary>
        private void Launch(int coins = 0, bool giftOpened = false)
        {
            // The player, prefs, phone and ads are cleared first, then the profile is set up as a
            // returning player. Only then is the scene built, so it starts from that state. When
            // giftOpened is set, recording gift 0 as just received leaves the next gift an hour
            // away.
            Player.Reset();
            PlayerPrefs.DeleteAll();
            Phone.Reset();
            IronSourceStandIn.Reset();
            StandInStore.PayPurchases = false;
            Profile.Initialize();
            Profile.TutorialCleared();
            Profile.AddCurrency(coins);
            if (giftOpened)
            {
                Profile.SetAndSaveLastGiftReceived(0);
            }
            m_Scene = GameScene.Build();
        }

        /// <summary>
        /// The app starts again with the saved profile.
        /// </summary>
        private void Relaunch()
        {
            // Unlike Launch, prefs and profile are kept, so the rebuilt scene reads what the last
            // launch saved.
            Player.Reset();
            IronSourceStandIn.Reset();
            m_Output = new StringWriter();
            Console.SetOut(m_Output);
            m_Scene = GameScene.Build();
        }

        /// <summary>
        /// Plays from home until the timer or the water ends the level.
        /// </summary>
        private void PlayToDefeat()
        {
            // At most four swipes follow the click, each with 16 s of waiting, and the loop stops
            // as soon as the screen is no longer "Game".
            m_Scene.Click("PlayButton");
            for (int i = 0; i < s_Directions.Length && Screen == "Game"; i++)
            {
                m_Scene.Swipe(s_Directions[i]);
                m_Scene.Wait(16);
            }
        }

        /// <summary>
        /// Plays from home until the game ends, skipping the last chance.
        /// </summary>
        private void PlayToGameOver()
        {
            PlayToDefeat();
            // Skipping the last chance and waiting 3 s must take the game off the "Game" screen.
            m_Scene.Click("SkipButton");
            m_Scene.Wait(3);
            Assert.NotEqual("Game", Screen);
        }

        private string Text(string name)
        {
            return m_Scene.Find(name).GetComponent<Text>().text;
        }

        private ShopTileBehaviour Tile(string character)
        {
            // Single throws if no tile, or more than one, carries that character's name.
            return m_Scene.Root.GetComponentsInChildren<ShopTileBehaviour>().Single(t => t.m_CharacterData.Name == character);
        }

        /// <summary>
        /// The open dialog must match before its first button is pressed, which dismisses it.
        /// </summary>
        private static void Press(string title, string message)
        {
            Assert.Equal(title, Phone.OpenDialog.Title);
            Assert.Equal(message, Phone.OpenDialog.Message);
            Phone.PressButton(0);
        }

        private void SetLevel(int level)
        {
            // The current level is private, so it is written by reflection.
            typeof(ApplicationController).GetField("m_CurrentLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m_Scene.Application, level);
        }
        #endregion

        #region Scenarios
        /// <summary>
        /// Visiting Puffin's page opens a URL but unlocks Puffin only after a delay, hence the 1.1
        /// s wait. The tile and the home icon then show it as new. Clicking the unlocked tile again
        /// selects it, and that clears both new marks.
        /// </summary>
        [Fact]
        public void ShopPageVisitUnlocksItsCharacterMarkedNewUntilChosen()
        {
            Launch();
            m_Scene.Click("ShopButton");
            Assert.Equal("1/6", Text("CharacterCount"));

            m_Scene.Click("PuffinLite");
            Assert.Contains("OpenURL https://www.facebook.com/HappySliders/", Output);
            Assert.False(Profile.HasUnlockedCharacter("Puffin"));
            m_Scene.Wait(1.1f);
            Assert.Equal("2/6", Text("CharacterCount"));
            Assert.True(Tile("Puffin").m_NewIcon.activeSelf);
            Assert.False(Tile("Puffin").m_FBLike.activeSelf);
            m_Scene.Click("BackButton");
            Assert.True(m_Scene.Find("NewIcon").GetComponent<Image>().enabled);

            m_Scene.Click("ShopButton");
            Assert.True(Tile("Puffin").m_NewIcon.activeSelf);
            m_Scene.Click("PuffinLite");
            Assert.Equal("Puffin", Profile.CurrentCharacter);
            Assert.StartsWith("Puffin", m_Scene.Application.Character.name);
            Assert.True(Tile("Puffin").m_CurrentCheckmark.activeSelf);
            Assert.False(Tile("Puffin").m_NewIcon.activeSelf);
            Assert.False(Tile("Penguin").m_CurrentCheckmark.activeSelf);
            m_Scene.Click("BackButton");
            Assert.False(m_Scene.Find("NewIcon").GetComponent<Image>().enabled);
        }

        [Fact]
        public void GachaFromTheReminderCostsTwoHundredADrawAndEquipsTheWonCharacter()
        {
            // With 450 coins and the gift already opened, the reminder offers the gacha instead of
            // the gift.
            Launch(450, true);
            PlayToGameOver();
            int coins = Profile.SoftCurrency;
            Assert.Equal(c_GachaOpen, Text("ReminderText"));
            m_Scene.Click("ReminderButton");
            Assert.Equal("Gacha", Screen);

            m_Scene.Click("Capsule");
            m_Scene.Click("Capsule");
            // The two Capsule clicks together cost one draw of 200, which unlocks one of the two
            // gacha characters.
            Assert.Equal(coins - 200, Profile.SoftCurrency);
            Assert.Contains(GachaScreenBehaviour.LastUnlockedCharacterName, new[] { "Seal", "Walrus" });
            Assert.True(Profile.HasUnlockedCharacter(GachaScreenBehaviour.LastUnlockedCharacterName));
            Assert.Equal("NEW CHARACTER!", Text("RewardText"));
            m_Scene.Click("RetryButton");
            Assert.Equal(coins - 400, Profile.SoftCurrency);
            // After two draws coins − 400 remains, so Retry stays interactable only if at least
            // 200 more are left.
            Assert.Equal(coins >= 600, m_Scene.Find("RetryButton").GetComponent<Button>().interactable);
            m_Scene.Click("RetryButton");
            Assert.Equal(coins - 400, Profile.SoftCurrency);

            m_Scene.Click("ShareButton");
            // The share text and its analytics event both name the won character.
            Assert.Equal(new[] { "Look at my new character! store.example/app" }, Phone.Shared);
            Assert.Contains("share_intent_skin {item_id=" + GachaScreenBehaviour.LastUnlockedCharacterName + "}", Output);
            // Equip returns to the game-over screen with the won character as the current one.
            m_Scene.Click("EquipButton");
            Assert.Equal("GameOver", Screen);
            Assert.Equal(GachaScreenBehaviour.LastUnlockedCharacterName, Profile.CurrentCharacter);
            Assert.StartsWith(Profile.CurrentCharacter, m_Scene.Application.Character.name);
        }

        [Fact]
        public void ReachingLevelTenUnlocksItsCharacterOnTheAchievementScreen()
        {
            Launch();
            // With the level set to 10, game over leads first to the achievement screen, and the
            // game-over bottom UI stays hidden until Next is pressed.
            SetLevel(10);
            PlayToGameOver();
            Assert.Equal("Achievement", Screen);
            Assert.Equal("LEVEL 10 REACHED!", Text("LevelReached"));
            Assert.True(Profile.HasUnlockedAchievement("ReachLevel10"));
            Assert.True(Profile.HasUnlockedCharacter("PolarBear"));
            Assert.False(m_Scene.UI.m_GameOverScreen.m_BottomUI.activeSelf);

            m_Scene.Click("NextButton");
            m_Scene.Frame();
            Assert.Equal("GameOver", Screen);
            Assert.True(m_Scene.UI.m_GameOverScreen.m_BottomUI.activeSelf);
        }

        [Fact]
        public void TheGameOverGiftAddsRolledCoinsFlyingToTheHeaderAndSchedulesTheNext()
        {
            // Without giftOpened, the gift is ready at the first game over.
            Launch();
            PlayToGameOver();
            int coins = Profile.SoftCurrency;
            Assert.Equal(c_GiftReady, Text("ReminderText"));

            m_Scene.Click("ReminderButton");
            int gift = Profile.SoftCurrency - coins;
            Assert.Contains(gift, new[] { 20, 40, 80 });
            // The counter keeps the old total while the coins fly; after 1.5 s it shows the new
            // one and the floating text and trail items are gone.
            Assert.Equal("x" + coins, Text("CoinCount"));
            Assert.Equal("+" + gift + " <sprite name=\"Coin_White\">", m_Scene.Find("CoinFloatingText").GetComponentInChildren<TextMeshProUGUI>().text);
            m_Scene.Wait(1.5f);
            Assert.Equal("x" + (coins + gift), Text("CoinCount"));
            Assert.Null(m_Scene.Find("CoinFloatingText"));
            Assert.Null(m_Scene.Find("CoinTrailItem"));

            // Taking the gift schedules one notification for the next, about an hour ahead; the
            // ranges allow for time already passed.
            PhoneNotification next = Assert.Single(Phone.Notifications.Values);
            Assert.InRange((next.FireTime - DateTime.Now).TotalSeconds, 3590, 3600);
            Assert.InRange(GiftManager.Instance.SecondsBeforeNextGift(), 3590, 3600);
            Assert.NotEqual(c_GiftReady, Text("ReminderText"));
        }

        [Fact]
        public void PaidPurchasesUnlockTheStoreCharacterAndRemoveAdsForGood()
        {
            // A restore with no purchases fails, and the blocking filter is off once the dialog
            // closes.
            Launch();
            m_Scene.Click("RestoreButton");
            Press("RESTORE FAILED", "NO PURCHASES WERE FOUND.");
            Assert.False(m_Scene.UI.m_Filter.activeSelf);
            // With PayPurchases set, the store completes the purchases that follow.
            StandInStore.PayPurchases = true;
            m_Scene.Click("ShopButton");
            m_Scene.Click("HuskyLite");
            Press("PURCHASE COMPLETE", "YOUR NEW CHARACTER IS UNLOCKED. THANK YOU!");
            Assert.True(Profile.HasBoughtCharacter("Husky"));
            Assert.True(Tile("Husky").m_NewIcon.activeSelf);
            Assert.Equal("2/6", Text("CharacterCount"));
            m_Scene.Click("BackButton");

            // Removing ads hides the banner and drops the button. Relaunch then shows that no
            // banner or interstitial units load on the next start.
            m_Scene.Click("RemoveAdsButton");
            Press("PURCHASE COMPLETE", "ADS ARE REMOVED. THANK YOU!");
            Assert.True(Profile.AdsRemoved);
            Assert.False(m_Scene.UI.m_Filter.activeSelf);
            Assert.Null(m_Scene.Find("RemoveAdsButton"));
            Assert.Contains("[IronSource] banner hidden", Output);
            Assert.Contains("[Facebook] purchase 0.99 USD {fb_description=char_husky}", Output);
            Assert.Contains("[Tenjin] transaction removeads x1 at 0.99 USD", Output);

            Relaunch();
            Assert.DoesNotContain("units banner", Output);
            Assert.DoesNotContain("units interstitial", Output);
            Assert.Null(m_Scene.Find("RemoveAdsButton"));
        }

        [Fact]
        public void TheCoinAdGivesFortyCoinsOnlyWhenWatched()
        {
            // The first video is not watched, so the skip dialog appears and no coins are added.
            Launch();
            PlayToGameOver();
            int coins = Profile.SoftCurrency;
            m_Scene.Click("FreeCoinsButton");
            m_Scene.Frame();
            Press("AD SKIPPED", "WATCH THE WHOLE VIDEO TO GET THE REWARD.");
            Assert.Equal(coins, Profile.SoftCurrency);

            // A watched video pays 40 coins and updates the counter.
            IronSourceStandIn.WatchNextRewardedVideo = true;
            m_Scene.Click("FreeCoinsButton");
            m_Scene.Frame();
            Press("GREAT!", "YOU EARNED 40 COINS.");
            Assert.Equal(coins + 40, Profile.SoftCurrency);
            Assert.Equal("x" + (coins + 40), Text("CoinCount"));
            Assert.Contains("rewarded video (currency) watched", Output);

            // After the reset no video can be shown, which brings up the error dialog.
            IronSourceStandIn.Reset();
            m_Scene.Click("FreeCoinsButton");
            Press("AD ERROR", "THE AD COULD NOT BE SHOWN. CHECK YOUR INTERNET CONNECTION AND TRY AGAIN LATER.");
        }

        [Fact]
        public void PhoneFeaturesShareRateMailOpenTheSiteAndLeaderboards()
        {
            Launch();
            // Sharing raises the filter, which clears after about 2 s, and rating stops the rate
            // prompts.
            m_Scene.Click("ShareButton");
            Assert.Equal(new[] { "Come slide on the ice with me! store.example/app" }, Phone.Shared);
            Assert.True(m_Scene.UI.m_Filter.activeSelf);
            m_Scene.Wait(2.1f);
            Assert.False(m_Scene.UI.m_Filter.activeSelf);
            m_Scene.Click("RateButton");
            Assert.False(Profile.ShouldAskToRate);
            m_Scene.Click("MailButton");
            m_Scene.Click("WebsiteButton");
            m_Scene.Click("LeaderboardsButton");
            Assert.Contains("OpenURL market://details?id=YOUR_PLAY_STORE_APP_ID", Output);
            Assert.Contains("OpenURL mailto:contact@studio.example?subject=ABOUT%20THE%20GAME&body=%0A%0ASENT%20FROM%20THE%20GAME", Output);
            Assert.Contains("OpenURL http://www.studio.example", Output);
            Assert.Contains("[phone] game services leaderboards shown", Output);

            PlayToGameOver();
            m_Scene.Click("ShareButton");
            // The second share, after a game over, quotes the score.
            Assert.Equal("I reached level " + m_Scene.Application.CurrentScore + ". Can you beat me? store.example/app", Phone.Shared[1]);
        }

        [Fact]
        public void TheSoundSettingIsSavedAndAppliedAgainOnTheNextLaunch()
        {
            // Turning sound off mutes the music sources; after Relaunch the saved setting keeps
            // the global volume at 0 until it is turned on again.
            Launch();
            m_Scene.Click("SoundButton");
            Assert.False(Profile.SoundEnabled);
            Assert.True(m_Scene.UI.m_SoundOffIcon.activeSelf);
            Assert.All(SoundManager.Instance.GetAudioSources(SoundManager.AudioType.Music), s => Assert.Equal(0f, s.volume));

            Relaunch();
            Assert.True(m_Scene.UI.m_SoundOffIcon.activeSelf);
            Assert.Equal(0f, SoundManager.Instance.GlobalVolume);
            m_Scene.Click("SoundButton");
            Assert.True(Profile.SoundEnabled);
            Assert.False(m_Scene.UI.m_SoundOffIcon.activeSelf);
            Assert.Contains(SoundManager.Instance.GetAudioSources(SoundManager.AudioType.Music), s => s.volume > 0);
        }

        [Fact]
        public void AnalyticsReachFacebookUnityAndTenjinWhichReconnectsOnResume()
        {
            // The session and start_game events come from launch and the first play.
            Launch();
            Assert.Contains("[UnityAnalytics] session {index_lifetime=1}", Output);
            m_Scene.Click("PlayButton");
            Assert.Contains("[Facebook] start_game  {index=1, item_id=Penguin", Output);
            Assert.Contains("[UnityAnalytics] start_game {index=1, item_id=Penguin", Output);
            m_Scene.Execute("pause", m_Output);
            m_Scene.Execute("resume", m_Output);
            // Each connect and activation appears once at launch and once after resume, hence two
            // of each.
            Assert.Equal(2, Output.Split("[Tenjin] connect").Length - 1);
            Assert.Equal(2, Output.Split("[Facebook] app activated").Length - 1);
        }
        #endregion

        #region Rules
        [Fact]
        public void GachaDrawsALockedCharacterTwiceAsOftenAsAnUnlockedOneAndNeverABoughtOne()
        {
            // The coins cover 620 draws at 200 each. Seal starts unlocked and Walrus locked. Each
            // Walrus win puts back the Seal-only unlock string and reloads the profile, so every
            // draw is made with Walrus locked again.
            Launch(200 * 620);
            Profile.UnlockCharacter("Seal", false);
            string sealOnly = PlayerPrefs.GetString("CharactersUnlocked");
            int walrus = 0;
            for (int i = 0; i < 600; i++)
            {
                GachaScreenBehaviour.Instance.Retry();
                if (GachaScreenBehaviour.LastUnlockedCharacterName == "Walrus")
                {
                    walrus++;
                    PlayerPrefs.SetString("CharactersUnlocked", sealOnly);
                    Profile.Initialize();
                }
            }
            // 2/3 of 600 is 400, about 12 for one deviation; even odds would give 300.
            Assert.InRange(walrus, 350, 450);

            // Once Walrus is bought it is never drawn, so Seal always comes up.
            Profile.BuyCharacter("Walrus");
            for (int i = 0; i < 20; i++)
            {
                GachaScreenBehaviour.Instance.Retry();
                Assert.Equal("Seal", GachaScreenBehaviour.LastUnlockedCharacterName);
            }
            // With both gacha characters bought there is nothing to win, and Retry charges
            // nothing.
            Profile.BuyCharacter("Seal");
            Profile.AddCurrency(200);
            int coins = Profile.SoftCurrency;
            GachaScreenBehaviour.Instance.Retry();
            Assert.Equal(coins, Profile.SoftCurrency);
        }

        [Fact]
        public void ReminderPicksTheReadyGiftThenTheGachaThenAnUnorderedOneWhoseConditionHolds()
        {
            // Shoots the reminder and reads the text it picked.
            Launch();
            Reminder reminder = m_Scene.UI.m_GameOverScreen.m_Reminder;
            Func<string> shoot = () =>
            {
                reminder.ShootReminder();
                return reminder.m_Text.text;
            };
            // At launch the ready gift wins, and the reminder can be pressed.
            Assert.Equal(c_GiftReady, shoot());
            Assert.True(reminder.m_Content.GetComponent<Button>().interactable);

            // Once the gift is taken, 250 coins cover a 200 draw, so the gacha reminder comes
            // next.
            Profile.SetAndSaveLastGiftReceived(0);
            Profile.AddCurrency(250);
            Assert.Equal(c_GachaOpen, shoot());
            // A bought store character leaves both gacha characters to win.
            Profile.UnlockCharacter("Husky", true);
            Assert.Equal(c_GachaOpen, shoot());

            // With 150 left, below the draw price, the reminder picks among four unordered texts;
            // 60 shots are used to see all of them. "50 MORE" is the 200 − 150 still needed.
            Profile.SpendCurrency(100);
            string[] texts = Enumerable.Range(0, 60).Select(i => shoot()).Distinct().ToArray();
            Assert.Equal(4, texts.Length);
            Assert.Contains("50 MORE COINS FOR A NEW CHARACTER", texts);
            Assert.Contains("LIKE THE GAME? RATE IT!", texts);
            Assert.Contains("WATCH A VIDEO FOR FREE COINS", texts);
            Assert.Contains(texts, t => t.StartsWith("NEXT GIFT IN "));

            // After rating and unlocking both gacha characters, only two texts remain, one of them
            // the coin video.
            Profile.HasRatedGame();
            Profile.UnlockCharacter("Seal", false);
            Profile.UnlockCharacter("Walrus", false);
            texts = Enumerable.Range(0, 60).Select(i => shoot()).Distinct().ToArray();
            Assert.Equal(2, texts.Length);
            Assert.Contains("WATCH A VIDEO FOR FREE COINS", texts);
        }

        [Fact]
        public void GiftsWaitTheirOwnTimeInListOrderTheLastRepeatingAndTheCountdownTurnsReady()
        {
            // The first gift is ready at launch. After gift 0 the wait is an hour, after gift 1 it
            // is 6 h, and gift 7 also waits 6 h because the last interval repeats.
            Launch();
            GiftManager gifts = GiftManager.Instance;
            Assert.True(gifts.NextGiftReady());
            Profile.SetAndSaveLastGiftReceived(0);
            Assert.InRange(gifts.SecondsBeforeNextGift(), 3599, 3600);
            Profile.SetAndSaveLastGiftReceived(1);
            Assert.InRange(gifts.SecondsBeforeNextGift(), 21599, 21600);
            Profile.SetAndSaveLastGiftReceived(7);
            Assert.InRange(gifts.SecondsBeforeNextGift(), 21599, 21600);

            int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // A stamp 6 h minus 45 s in the past leaves 45 s to wait, and the lower bound allows
            // for elapsed time.
            PlayerPrefs.SetInt("LastGiftTimeStamp", now - 21600 + 45);
            Profile.Initialize();
            Assert.InRange(gifts.SecondsBeforeNextGift(), 43, 45);
            // Rated and nothing left to win: the countdown or the coin ad.
            Profile.HasRatedGame();
            Profile.UnlockCharacter("Seal", false);
            Profile.UnlockCharacter("Walrus", false);
            m_Scene.UI.GoToGameOverScreen(false);
            m_Scene.Frame();
            Reminder reminder = m_Scene.UI.m_GameOverScreen.m_Reminder;
            // The reminder picks at random between the countdown and the coin ad, so it is shot
            // until the countdown appears, at most 50 times.
            for (int i = 0; i < 50 && !reminder.m_Text.text.StartsWith("NEXT GIFT IN "); i++)
            {
                reminder.ShootReminder();
            }
            Assert.Matches("^NEXT GIFT IN 4[345]S$", reminder.m_Text.text);
            // The countdown reminder cannot be pressed.
            Assert.False(reminder.m_Content.GetComponent<Button>().interactable);

            // A stamp exactly 6 h old makes the gift ready, and after one frame the reminder shows
            // it without being shot again.
            PlayerPrefs.SetInt("LastGiftTimeStamp", now - 21600);
            Profile.Initialize();
            Assert.True(gifts.NextGiftReady());
            m_Scene.Frame();
            Assert.Equal(c_GiftReady, reminder.m_Text.text);
        }

        [Fact]
        public void ShopTilesTakeTheirLockFromTheProfileAndTheCharacterData()
        {
            // Walrus is unlocked with false, so its tile is unlocked and marked new.
            Launch();
            Profile.UnlockCharacter("Walrus", false);
            m_Scene.Click("ShopButton");
            ShopBehaviour shop = m_Scene.UI.m_Shop;
            Assert.Equal("2/6", Text("CharacterCount"));
            Assert.True(Tile("Penguin").m_CurrentCheckmark.activeSelf);
            Assert.False(Tile("Walrus").m_Lock.activeSelf);
            Assert.True(Tile("Walrus").m_NewIcon.activeSelf);

            // Store characters sit under the shop tiles with a price, while the level character
            // sits under the achievement tiles with its level shown.
            ShopTileBehaviour husky = Tile("Husky");
            Assert.True(husky.m_Lock.activeSelf);
            Assert.Equal("$0.99", husky.m_PriceText.text);
            Assert.Same(shop.m_ShopTilesTransform, husky.transform.parent);
            ShopTileBehaviour bear = Tile("PolarBear");
            Assert.True(bear.m_Lock.activeSelf);
            Assert.Equal("LEVEL 10", bear.m_PriceText.text);
            Assert.Same(shop.m_AchievementTilesTransform, bear.transform.parent);
            // Puffin's tile shows neither lock nor price, only the mystery cube and the like
            // badge.
            ShopTileBehaviour puffin = Tile("Puffin");
            Assert.False(puffin.m_Lock.activeSelf || puffin.m_PriceText.gameObject.activeSelf);
            Assert.True(puffin.m_MysteryCube.activeSelf && puffin.m_FBLike.activeSelf);

            // The locked level tile opens no dialog and only the declined purchase does, so after
            // one press no dialog is left and nothing is unlocked.
            m_Scene.Click("PolarBearLite");
            m_Scene.Click("HuskyLite");
            m_Scene.Wait(1.1f);
            Press("PURCHASE FAILED", "THE PAYMENT WAS DECLINED.");
            Assert.Null(Phone.OpenDialog);
            Assert.Equal("2/6", Text("CharacterCount"));
            Assert.Equal("Penguin", Profile.CurrentCharacter);
        }

        [Fact]
        public void ReachLevelAchievementWaitsForItsLevel()
        {
            // At level 9 the level-10 achievement neither interrupts completion nor unlocks its
            // character.
            Launch();
            SetLevel(9);
            Assert.False(m_Scene.Application.GameCompletionInterrupted());
            Assert.False(Profile.HasUnlockedCharacter("PolarBear"));
        }

        [Fact]
        public void AnUnwatchedReviveAdEndsTheGameOnlyOnceItsPopupIsPressed()
        {
            // At level 5 a defeat offers the last chance. The unwatched revive ad keeps that
            // screen until its popup is pressed, and the next frame shows game over.
            Launch();
            SetLevel(5);
            PlayToDefeat();
            Assert.Equal("LastChance", Screen);

            m_Scene.Click("WatchButton");
            m_Scene.Wait(1);
            Assert.Equal("LastChance", Screen);
            Press("AD SKIPPED", "WATCH THE WHOLE VIDEO TO GET THE REWARD.");
            m_Scene.Frame();
            Assert.Equal("GameOver", Screen);
        }

        [Fact]
        public void CoinsFlyToTheHeaderInSharesThatAddUpAndOnlyTenOrMoreFloatTheirAmount()
        {
            // Adding 25 with true splits the amount into 14 flying items whose values add up to
            // 25, plus one floating amount. The counter only changes after they land.
            Launch(100);
            Transform header = m_Scene.Find("CurrencyHeader").transform;
            Assert.Equal("x100", Text("CoinCount"));
            Profile.AddCurrency(25, true, Vector3.zero);
            m_Scene.Frame();
            CurrencyTrailItem[] items = header.GetComponentsInChildren<CurrencyTrailItem>();
            Assert.Equal(14, items.Length);
            Assert.Equal(25, items.Sum(i => i.CoinValue));
            Assert.Single(header.GetComponentsInChildren<CurrencyFloatingText>());
            Assert.Equal("x100", Text("CoinCount"));
            m_Scene.Wait(1.5f);
            Assert.Equal("x125", Text("CoinCount"));

            // Adding 3 with false sends three items and no floating text.
            Profile.AddCurrency(3, false, Vector3.zero);
            m_Scene.Wait(0.1f);
            Assert.Equal(3, header.GetComponentsInChildren<CurrencyTrailItem>().Length);
            Assert.Empty(header.GetComponentsInChildren<CurrencyFloatingText>());
            m_Scene.Wait(1);
            Assert.Equal("x128", Text("CoinCount"));
            // Spending updates the counter at once, with no flight.
            Profile.SpendCurrency(28);
            Assert.Equal("x100", Text("CoinCount"));

            Profile.AddCurrency(52, true, Vector3.zero);
            m_Scene.Frame();
            // Whatever the split, the items' values add up to the amount added.
            Assert.Equal(52, header.GetComponentsInChildren<CurrencyTrailItem>().Sum(i => i.CoinValue));
        }
        #endregion
    }
}
