// Launch, tutorial, play, level generation, game over, last chance and pause, played through the example's scene,
// then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorreMex.Example;
using DorreMex.Framework.Math;
using DorreMex.HappySliders;
using PhoneStandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using D = DorreMex.HappySliders.Controls.Direction;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which these need because they share
    /// static state such as Player, PlayerPrefs, Phone, IronSourceStandIn, Time.timeScale and
    /// Map.s_LevelRandomGenerator.
    /// </summary>
    [Collection("Engine")]
    public class GameFlowTests
    {
        /// <summary>
        /// Route tries directions in this order, so among routes of equal length the one whose
        /// first differing slide comes earliest here wins.
        /// </summary>
        private static readonly D[] s_Directions = { D.Left, D.Up, D.Right, D.Down };
        /// <summary>
        /// Coins already counted by Slide during this test, so Crossed does not expect the same
        /// coin to pay twice; the revival test clears it once the level's coins are back.
        /// </summary>
        private readonly HashSet<Tile> m_Collected = new HashSet<Tile>();
        private GameScene m_Scene;

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one: it sets
        /// PLAYERPREFS_PATH first and then resets the player, prefs, phone and ad state, so no test
        /// sees another's saves or dialogs.
        /// </summary>
        public GameFlowTests()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "GameFlowTests.PlayerPrefs.json"));
            Player.Reset();
            PlayerPrefs.DeleteAll();
            Phone.Reset();
            IronSourceStandIn.Reset();
        }

        #region Helpers
        /// <summary>
        /// The prefs are written before GameScene.Build because the scene reads them while it is
        /// built; for example, best 10 shows as "BEST: LEVEL 10" at launch.
        /// </summary>
        private void Build(bool tutorialDone, int best = 0, int games = 0)
        {
            PlayerPrefs.SetInt("TutorialDone", tutorialDone ? 1 : 0);
            PlayerPrefs.SetInt("BestScore", best);
            PlayerPrefs.SetInt("GamesPlayed", games);
            m_Scene = GameScene.Build();
        }

        private static PlayerProfile Profile
        {
            get { return PlayerProfile.GetInstance(); }
        }

        /// <summary>
        /// The name of the flow's current screen, such as "Home", "Game", "Pause", "LastChance" or
        /// "GameOver".
        /// </summary>
        private string Screen
        {
            get { return m_Scene.Flow.GetCurrentScreen().name; }
        }

        /// <summary>
        /// The level number as the UI shows it, compared as text.
        /// </summary>
        private string Level
        {
            get { return m_Scene.UI.m_LevelText.text; }
        }

        /// <summary>
        /// Grid position of the piece: world x gives the tile x and world z gives the tile y, each
        /// rounded, so a piece at (3.02, 0, 5.49) reads as (3, 5).
        /// </summary>
        private IntVector2 At()
        {
            Vector3 p = m_Scene.Application.Character.transform.position;
            return new IntVector2(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.z));
        }

        /// <summary>
        /// Turns a grid direction into the swipe vector GameScene.Swipe takes, for example Up to
        /// Vector2.up.
        /// </summary>
        private static Vector2 ToScreen(D d)
        {
            return d == D.Left ? Vector2.left : d == D.Right ? Vector2.right : d == D.Up ? Vector2.up : Vector2.down;
        }

        /// <summary>
        /// The coins not yet taken on the tiles a slide crosses, its stop included.
        /// </summary>
        private List<Tile> Crossed(IntVector2 from, Tile stop, D d)
        {
            // The walk starts one step past from and ends on stop, so from is never counted; when
            // stop is from, the loop does not run and the list is empty.
            List<Tile> coins = new List<Tile>();
            for (IntVector2 p = from; p != stop.Position; )
            {
                p += Controls.DirectionToVector(d);
                Tile t = m_Scene.Map.GetLogic().GetTile(p);
                if (t.HasCoin && !m_Collected.Contains(t))
                {
                    coins.Add(t);
                }
            }
            return coins;
        }

        /// <summary>
        /// Swipes and waits for the piece to stand on the stop the map logic gives; each coin crossed adds one coin.
        /// </summary>
        private Tile Slide(D d)
        {
            // The stop and the coins are worked out before the swipe, because afterwards the piece
            // has moved and the coins are gone.
            IntVector2 from = At();
            Tile stop = m_Scene.Map.GetLogic().GetNextMoveTile(from, d);
            List<Tile> coins = Crossed(from, stop, d);
            // Read before the swipe so the check below measures only this slide's gain; two fresh
            // coins crossed must raise it by exactly 2.
            int currency = Profile.SoftCurrency;
            m_Scene.Swipe(ToScreen(d));
            Vector3 target = TileBehaviour.TileToWorldCoordinates(stop.Position);
            // At most 120 frames; a piece that never reaches the target then fails the position
            // assert below instead of looping forever.
            for (int i = 0; i < 120 && m_Scene.Application.Character.transform.position != target; i++)
            {
                m_Scene.Frame();
            }
            Assert.Equal(stop.Position, At());
            Assert.Equal(currency + coins.Count, Profile.SoftCurrency);
            // Recorded only after the check passes, so later Crossed calls in this level skip
            // these coins.
            m_Collected.UnionWith(coins);
            return stop;
        }

        /// <summary>
        /// Asserts that a swipe in direction d leaves the piece where it was after half a second;
        /// used for tutorial gating and while paused.
        /// </summary>
        private void Refused(D d)
        {
            IntVector2 from = At();
            m_Scene.Swipe(ToScreen(d));
            m_Scene.Wait(0.5f);
            Assert.Equal(from, At());
        }

        /// <summary>
        /// The fewest slides from the piece to a stop meeting the goal (past a coin if asked), found with Map.GetNextMoveTile.
        /// </summary>
        private List<D> Route(Func<Tile, bool> goal, bool viaCoin = false)
        {
            // Breadth-first search over (position, coin crossed yet) states, so the first path
            // that meets the goal has the fewest slides, and a tile can be visited twice: once
            // before and once after a coin.
            Map map = m_Scene.Map.GetLogic();
            var paths = new Dictionary<(IntVector2, bool), List<D>> { { (At(), false), new List<D>() } };
            var frontier = new Queue<(IntVector2, bool)>(paths.Keys);
            while (frontier.Count > 0)
            {
                (IntVector2 from, bool coin) = frontier.Dequeue();
                foreach (D d in s_Directions)
                {
                    Tile stop = map.GetNextMoveTile(from, d);
                    bool hasCoin = coin || Crossed(from, stop, d).Count > 0;
                    // Each branch gets its own copy of the parent's path, so paths stored in the
                    // dictionary are never changed afterwards.
                    List<D> path = new List<D>(paths[(from, coin)]) { d };
                    // A slide that cannot move returns its own tile; it is skipped before the goal
                    // test, so the starting tile never counts as a goal through a null move.
                    if (stop.Position == from)
                    {
                        continue;
                    }
                    if (goal(stop) && (hasCoin || !viaCoin))
                    {
                        return path;
                    }
                    // Death and objective stops end the level, so they can be goals but are never
                    // searched past.
                    if (!stop.IsDeath && !stop.IsObjective && !paths.ContainsKey((stop.Position, hasCoin)))
                    {
                        paths[(stop.Position, hasCoin)] = path;
                        frontier.Enqueue((stop.Position, hasCoin));
                    }
                }
            }
            // Reached when every reachable state has been searched without meeting the goal.
            throw new InvalidOperationException("no route");
        }

        /// <summary>
        /// Plays every slide of the route in order and returns the last stop, or null for an empty
        /// route.
        /// </summary>
        private Tile Take(List<D> route)
        {
            Tile stop = null;
            foreach (D d in route)
            {
                stop = Slide(d);
            }
            return stop;
        }

        private void WinLevel()
        {
            Assert.True(Take(Route(t => t.IsObjective)).IsObjective);
            // The tests wait 0.7 s after a win; by then the level text has moved on, as "0"
            // becoming "1" shows in the play test.
            m_Scene.Wait(0.7f);
        }

        private void Drown()
        {
            Assert.True(Take(Route(t => t.IsDeath)).IsDeath);
        }

        /// <summary>
        /// Each tile's place, kind, prop and sprites, in map order.
        /// </summary>
        private string Visuals()
        {
            return string.Join(";", m_Scene.Map.GetTilesTransform().GetComponentsInChildren<TileBehaviour>()
                .OrderBy(t => t.GetLogic().Position.y * 100 + t.GetLogic().Position.x)
                .Select(t => t.GetLogic().Position.x + "," + t.GetLogic().Position.y + ":" + t.GetLogic().GetTileType() + t.m_Above
                    + (t.m_AddedObject != null ? t.m_AddedObject.name + string.Join(",", t.m_AddedObject.GetComponentsInChildren<SpriteRenderer>().Select(s => s.sprite != null ? s.sprite.name : "-")) : "")));
        }
        #endregion

        #region Scenarios
        [Fact]
        public void LaunchCountsTheSessionGrantsEarnedAchievementsAndBuildsTheFirstLevelBehindHome()
        {
            // Console output is captured only while the scene is built, where the ad banner and
            // sign-in lines are written, and restored in finally so a failed build cannot leave it
            // redirected.
            StringWriter log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                Build(true, 10);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(1, Profile.Sessions);
            Assert.Equal("BEST: LEVEL 10", m_Scene.UI.m_BestLevelText.GetComponent<Text>().text);
            // With a stored best of 10, PolarBear is already unlocked when launch ends.
            Assert.True(Profile.HasUnlockedCharacter("PolarBear"));
            Assert.Equal("Home", Screen);
            DifficultyLevel first = m_Scene.Application.m_DifficultySettings.GetDifficulty(0);
            Tile start = m_Scene.Map.GetLogic().GetStartingTile();
            Assert.Equal(start.Position, At());
            // The first level starts in the middle band of the map.
            int index = start.Position.y * (first.Width + 2) + start.Position.x;
            Assert.InRange(index, 0.3f * (first.Width + 2) * (first.Height + 2), 0.6f * (first.Width + 2) * (first.Height + 2));
            Assert.Contains("[IronSource] banner shown", log.ToString());
            Assert.Contains("[phone] game services sign-in", log.ToString());
        }

        [Fact]
        public void TutorialGatesEachSwipeToTheAskedDirectionAndWinningLevel2MarksItDone()
        {
            Build(false);
            Assert.Equal("Game", Screen);
            // The pause command is ignored during the tutorial, so the game screen stays up.
            m_Scene.Execute("pause", TextWriter.Null);
            Assert.Equal("Game", Screen);

            // Each tutorial step accepts only its asked direction: the wrong swipe is refused,
            // then the asked one slides.
            Refused(D.Left);
            Assert.Equal(new IntVector2(4, 3), Slide(D.Right).Position);
            Refused(D.Down);
            Assert.True(Slide(D.Up).IsObjective);
            m_Scene.Wait(0.7f);

            Assert.Equal("1", Level);
            Refused(D.Right);
            Slide(D.Left);
            Assert.True(Slide(D.Up).IsObjective);
            // Winning the second tutorial level is not enough; the flag is set only on the third
            // win below.
            Assert.False(Profile.TutorialDone);
            m_Scene.Wait(0.7f);

            Slide(D.Right);
            Refused(D.Left);
            Slide(D.Down);
            Assert.True(Slide(D.Left).IsObjective);
            Assert.True(Profile.TutorialDone);
            m_Scene.Wait(0.7f);
            // After the tutorial the next map takes its height from difficulty index 3.
            Assert.Equal(m_Scene.Application.m_DifficultySettings.GetDifficulty(3).Height, m_Scene.Map.Height);
            Assert.True(m_Scene.UI.m_PauseButton.activeSelf);
            // Read back after a reload so the check is on the stored prefs and not only the
            // in-memory profile.
            Player.ReloadPlayerPrefs();
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
        }

        [Fact]
        public void PlaySlidesToStopsTakesCoinsWinsIntoTheNextDifficultyAndTheTimerEndsTheGame()
        {
            Build(true);
            // The seed is set after Play and before the first win, so the level built on winning
            // is the seeded one.
            Assert.True(m_Scene.Click("PlayButton"));
            // Level 1 is laid out from a known seed, one with a coin.
            Map.s_LevelRandomGenerator.SetSeed(1);

            Assert.True(Take(Route(t => t.IsObjective)).IsObjective);
            DifficultyLevel next = m_Scene.Application.m_DifficultySettings.GetDifficulty(1);
            // The next difficulty's decoy count is already in place right after the win, while the
            // text still reads "0".
            Assert.Equal(next.FakeCount, m_Scene.Map.FakeCount);
            Assert.Equal("0", Level);
            m_Scene.Wait(0.7f);
            Assert.Equal("1", Level);
            Assert.Equal(m_Scene.Map.GetLogic().GetStartingTile().Position, At());

            int coins = Profile.SoftCurrency;
            // viaCoin makes Route end on a plain stop only after crossing a coin, so the currency
            // must rise.
            Take(Route(t => !t.IsDeath && !t.IsObjective, true));
            Assert.True(Profile.SoftCurrency > coins);

            // The timer ends the game once below zero, not before.
            m_Scene.Wait(m_Scene.UI.m_Timer.value * next.Time - 0.1f);
            Assert.InRange(m_Scene.UI.m_Timer.value, 0.0001f, 0.02f);
            Assert.True(m_Scene.UI.m_Timer.gameObject.activeSelf);
            // The next 0.2 s crosses zero and hides the timer; game over follows within another
            // 1.4 s.
            m_Scene.Wait(0.2f);
            Assert.False(m_Scene.UI.m_Timer.gameObject.activeSelf);
            m_Scene.Wait(1.4f);
            Assert.Equal("GameOver", Screen);
            // The best is the level reached, 1, both in the profile and after a reload of the
            // stored prefs.
            Assert.Equal(1, Profile.BestScore);
            Player.ReloadPlayerPrefs();
            Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        }

        [Fact]
        public void TheLevelFollowsTheDifficultyTableWithAPropOnEachObstacleHoleAndCoin()
        {
            Build(true);
            DifficultyLevel first = m_Scene.Application.m_DifficultySettings.GetDifficulty(0);
            Assert.Equal((first.Width, first.Height, first.FakeCount), (m_Scene.Map.Width, m_Scene.Map.Height, m_Scene.Map.FakeCount));
            TileBehaviour[] tiles = m_Scene.Map.GetTilesTransform().GetComponentsInChildren<TileBehaviour>();
            // Only the level's own width times height tiles carry a TileBehaviour.
            Assert.Equal(first.Width * first.Height, tiles.Length);
            foreach (TileBehaviour tile in tiles)
            {
                Tile logic = tile.GetLogic();
                string prop = tile.m_AddedObject != null ? tile.m_AddedObject.name : "";
                Assert.Equal(logic.IsObstacle, prop.StartsWith("Rock") || prop.StartsWith("Snowman"));
                Assert.Equal(logic.IsObjective, prop.StartsWith("Hole"));
                Assert.Equal(logic.HasCoin, prop.StartsWith("Coin"));
                // m_Above is true exactly for tiles that are not death tiles.
                Assert.Equal(!logic.IsDeath, tile.m_Above);
            }
        }

        [Fact]
        public void GameOverDrawsTheScoreKeepsTheHigherBestAndRestartPlaysFromLevel0()
        {
            Build(true, 3);
            m_Scene.Click("PlayButton");
            Drown();
            m_Scene.Wait(4f);

            Assert.Equal("GameOver", Screen);
            Assert.True(m_Scene.UI.m_GameOverScreen.m_BottomUI.activeInHierarchy);
            Assert.False(m_Scene.UI.m_GameOverScreen.m_NewBestObject.activeSelf);
            // The run scores 0, so the stored best of 3 stays and the new-best badge is hidden.
            Assert.Equal(3, Profile.BestScore);
            Assert.Equal(1, Profile.GamesPlayed);
            TileBehaviour[] tiles = m_Scene.Map.GetTilesTransform().GetComponentsInChildren<TileBehaviour>();
            // Game over clears every prop from the board before the score is drawn.
            Assert.All(tiles, t => Assert.True(t.m_AddedObject == null));
            // The score 0 rises as a ring in the three middle columns of the top five rows.
            var risen = new HashSet<IntVector2>(tiles.Where(t => t.GetComponent<Animator>().GetBool("Rise")).Select(t => t.GetLogic().Position));
            var zero = new HashSet<IntVector2>();
            for (int x = 2; x <= 4; x++)
            {
                for (int y = 4; y <= 8; y++)
                {
                    // Columns 2 and 4 rise in full and column 3 only at its ends, 5 + 5 + 2 = 12
                    // tiles.
                    if (x != 3 || y == 4 || y == 8)
                    {
                        zero.Add(new IntVector2(x, y));
                    }
                }
            }
            Assert.Equal(zero, risen);

            Tile oldStart = m_Scene.Map.GetLogic().GetStartingTile();
            Assert.True(m_Scene.Click("RestartButton"));
            Assert.Equal("Game", Screen);
            Assert.Equal("0", Level);
            Assert.Equal(1f, m_Scene.UI.m_Timer.value);
            // Restart builds a new level: its starting tile is a different object, and the piece
            // stands on it.
            Assert.NotSame(oldStart, m_Scene.Map.GetLogic().GetStartingTile());
            Assert.Equal(m_Scene.Map.GetLogic().GetStartingTile().Position, At());
            // One slide shows input works again after the restart.
            Slide(Route(t => !t.IsDeath && !t.IsObjective)[0]);
        }

        [Fact]
        public void FromLevel5AWatchedAdRevivesTheSameLevelOnceAndSkippingEnds()
        {
            Build(true);
            m_Scene.Click("PlayButton");
            for (int i = 0; i < 5; i++)
            {
                WinLevel();
            }
            Assert.Equal("5", Level);
            // The layout and starting tile are saved before the fall so the revival can be checked
            // against them.
            string visuals = Visuals();
            Tile start = m_Scene.Map.GetLogic().GetStartingTile();
            Drown();
            m_Scene.Wait(1.5f);
            Assert.Equal("LastChance", Screen);

            // The next rewarded video reports as watched, so the watch button revives.
            IronSourceStandIn.WatchNextRewardedVideo = true;
            Assert.True(m_Scene.Click("WatchButton"));
            // Presses button 0 on the phone; the two frames let the scene act on it before the
            // screen is checked.
            Phone.PressButton(0);
            m_Scene.Frame();
            m_Scene.Frame();
            Assert.Equal("Game", Screen);
            // Same layout string and same starting tile object: the level is restored, not
            // rebuilt.
            Assert.Equal(visuals, Visuals());
            Assert.Same(start, m_Scene.Map.GetLogic().GetStartingTile());
            Assert.Equal(start.Position, At());
            Assert.InRange(m_Scene.UI.m_Timer.value, 0.99f, 1f);
            // The restored level has its coins again, so coins taken before the fall must count
            // once more.
            m_Collected.Clear();

            // Once per session: the next fall ends the game.
            Drown();
            m_Scene.Wait(1.5f);
            Assert.Equal("GameOver", Screen);
            Assert.Equal(5, Profile.BestScore);

            m_Scene.Wait(1.5f);
            // After a restart the offer returns at level 5, and skipping it goes straight to game
            // over.
            Assert.True(m_Scene.Click("RestartButton"));
            for (int i = 0; i < 5; i++)
            {
                WinLevel();
            }
            Drown();
            m_Scene.Wait(1.5f);
            Assert.Equal("LastChance", Screen);
            Assert.True(m_Scene.Click("SkipButton"));
            m_Scene.Frame();
            Assert.Equal("GameOver", Screen);
        }

        [Fact]
        public void PauseByTheButtonOrTheApplicationFreezesTheTimerUntilResume()
        {
            Build(true);
            m_Scene.Click("PlayButton");
            Slide(Route(t => !t.IsDeath && !t.IsObjective)[0]);
            float timer = m_Scene.UI.m_Timer.value;

            Assert.True(m_Scene.Click("PauseButton"));
            Assert.Equal("Pause", Screen);
            // Pausing sets the time scale to 0, so the timer holds still and swipes are refused
            // until Resume.
            Assert.Equal(0f, Time.timeScale);
            m_Scene.Wait(1f);
            Assert.Equal(timer, m_Scene.UI.m_Timer.value);
            Refused(D.Left);
            Assert.True(m_Scene.Click("ResumeButton"));
            Assert.Equal("Game", Screen);
            m_Scene.Wait(0.5f);
            Assert.True(m_Scene.UI.m_Timer.value < timer);

            m_Scene.Execute("pause", TextWriter.Null);
            Assert.Equal("Pause", Screen);
            timer = m_Scene.UI.m_Timer.value;
            // The resume command alone leaves the game paused; the timer stays frozen until the
            // Resume button is clicked.
            m_Scene.Execute("resume", TextWriter.Null);
            m_Scene.Wait(0.5f);
            Assert.Equal(timer, m_Scene.UI.m_Timer.value);
            m_Scene.Click("ResumeButton");
            Assert.Equal("Game", Screen);
        }
        #endregion

        #region Rules
        [Fact]
        public void GetNextMoveTileStopsBeforeAnObstacleOnTheHoleAndInTheWater()
        {
            Build(false);
            Map map = m_Scene.Map.GetLogic();
            Assert.Equal(new IntVector2(4, 3), map.GetNextMoveTile(new IntVector2(2, 3), D.Right).Position);
            // A slide blocked at once returns the tile it starts on, which Route relies on to skip
            // null moves.
            Assert.Equal(new IntVector2(4, 3), map.GetNextMoveTile(new IntVector2(4, 3), D.Right).Position);
            Assert.Equal(new IntVector2(4, 6), map.GetNextMoveTile(new IntVector2(4, 1), D.Up).Position);
            Assert.Equal(new IntVector2(1, 5), map.GetNextMoveTile(new IntVector2(2, 5), D.Left).Position);
            Assert.Equal(new IntVector2(2, 0), map.GetNextMoveTile(new IntVector2(2, 3), D.Down).Position);
        }

        [Fact]
        public void GenerationAddsExactlyTheDecoysAndSpreadsWaterFromTheEdgeOffThePath()
        {
            for (uint seed = 1; seed <= 10; seed++)
            {
                // Both maps of one seed come from the same reseeded generator, so their tiles can
                // be compared by index.
                Tile[] plain = Generate(seed, 0), decoyed = Generate(seed, 4);
                // Decoys add exactly the asked 4 obstacles, never remove one, and leave the water
                // unchanged.
                Assert.Equal(plain.Count(t => t.IsObstacle) + 4, decoyed.Count(t => t.IsObstacle));
                for (int i = 0; i < plain.Length; i++)
                {
                    Assert.True(!plain[i].IsObstacle || decoyed[i].IsObstacle);
                    Assert.Equal(plain[i].IsDeath, decoyed[i].IsDeath);
                }
                Assert.InRange(decoyed.Count(t => t.HasCoin), 1, 3);
                Assert.Contains(decoyed, t => t.HasCoin && t.IsMainPathTile);
                Assert.DoesNotContain(decoyed, t => (t.IsDeath || t.IsObstacle) && t.IsMainPathTile);
                // Water reaches every death tile from the ring through death tiles.
                var wet = new HashSet<IntVector2>(decoyed.Where(t => t.IsDeath && (t.Position.x % 6 == 0 || t.Position.y % 9 == 0)).Select(t => t.Position));
                // Repeats passes until one adds no tile; with no wet ring tile the loop never runs
                // and the assert needs zero death tiles.
                for (int n = 0; n != wet.Count; )
                {
                    n = wet.Count;
                    foreach (Tile t in decoyed.Where(t => t.IsDeath))
                    {
                        if (s_Directions.Any(d => wet.Contains(t.Position + Controls.DirectionToVector(d))))
                        {
                            wet.Add(t.Position);
                        }
                    }
                }
                Assert.Equal(decoyed.Count(t => t.IsDeath), wet.Count);
            }
        }

        private static Tile[] Generate(uint seed, int fakes)
        {
            // Reseeding on every call makes each Generate call for a seed independent of the calls
            // before it.
            Map.s_LevelRandomGenerator.SetSeed(seed * 7919);
            Map map = new Map();
            map.SetDimensions(5, 8);
            map.TryGeneration(50, 2, 3, fakes, false, 1, 3);
            return map.GetTiles();
        }

        [Fact]
        public void DigitToGridDrawsOneTwoOrThreeDigitBlocksAndClampsTheNumber()
        {
            // A 3 by 5 grid holds one digit; the second case shows two digits in a 6-wide grid
            // with a blank top row.
            Assert.Equal(new[] { "###", "..#", "..#", "..#", "..#" }, Picture(DigitToGrid.GetGrid(7, 3, 5)));
            Assert.Equal(new[] { ".#..##", ".#...#", ".#..##", ".#..#.", ".#..##", "......" }, Picture(DigitToGrid.GetGrid(12, 6, 6)));
            // 1500 is drawn as 999, three digits at their largest, and -4 is drawn like 0.
            Assert.Equal(new[] { "###.###.###", "#.#.#.#.#.#", "###.###.###", "..#...#...#", "###.###.###" }, Picture(DigitToGrid.GetGrid(1500, 11, 5)));
            Assert.Equal(Picture(DigitToGrid.GetGrid(0, 3, 5)), Picture(DigitToGrid.GetGrid(-4, 3, 5)));
        }

        /// <summary>
        /// Rows from the top, # for a raised cell.
        /// </summary>
        private static string[] Picture(bool[,] grid)
        {
            // The grid is indexed [x, y] with y = 0 at the bottom, so cell row 0 becomes the last
            // string and the first string is the top row.
            string[] rows = new string[grid.GetLength(1)];
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < grid.GetLength(0); x++)
                {
                    rows[rows.Length - 1 - y] += grid[x, y] ? "#" : ".";
                }
            }
            return rows;
        }

        [Fact]
        public void GameOverAsksToRateOnEveryTenthGameOnly()
        {
            // Starting from 8 games played, this run makes 9 with no dialog and the next makes 10,
            // which opens a three-button dialog.
            Build(true, 0, 8);
            m_Scene.Click("PlayButton");
            Drown();
            m_Scene.Wait(3f);
            Assert.Equal(9, Profile.GamesPlayed);
            Assert.Null(Phone.OpenDialog);

            Assert.True(m_Scene.Click("RestartButton"));
            Drown();
            m_Scene.Wait(1.5f);
            Assert.Equal(10, Profile.GamesPlayed);
            Assert.Equal(3, Phone.OpenDialog.Buttons.Length);
        }

        [Fact]
        public void AnApplicationPauseDuringTheLevelTransitionPausesTheNextLevelOnceItStarts()
        {
            Build(true);
            m_Scene.Click("PlayButton");
            Take(Route(t => t.IsObjective));
            // A pause during the 0.7 s between levels does not show at once; the Pause screen
            // comes up when the next level starts.
            m_Scene.Execute("pause", TextWriter.Null);
            Assert.Equal("Game", Screen);
            m_Scene.Wait(0.7f);
            Assert.Equal("1", Level);
            Assert.Equal("Pause", Screen);
        }
        #endregion
    }
}
