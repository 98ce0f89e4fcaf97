/*
 * Runs the game as a singleton. Awake builds the map and character and starts with everything
 * paused. Start authenticates game services and opens the landing level. Update then drives
 * inputs, character animation and level rules by hand, each behind its own pause flag. In a run,
 * Play prepares the game and the first input starts the countdown. VictoryCallback and
 * EndTransition move on to the next level. Defeat and DefeatCallback either replay the level once
 * as a last chance or end the run, which saves the best score, logs analytics and offers an ad.
 * The pause flags, m_CurrentLevel and m_TryCount are shared by all of these steps, so the order of
 * calls matters.
 */
using DorreMex.Framework.Ads;
using DorreMex.Framework.Analytics;
using DorreMex.Framework.Controls;
using DorreMex.Framework.EditorTools;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.Localization;
using DorreMex.Framework.Math;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace DorreMex.HappySliders
{
    public class ApplicationController : SingletonMonoBehaviour<ApplicationController>
    {
        #region Analytics Constants
        private const string c_Analytics_Event_GameStarted = "start_game";
        private const string c_Analytics_Event_GameOver = "game_over";
        private const string c_Analytics_Parameter_SaveMe = "save_me";
        /// <summary>
        /// The level number is appended to this prefix, e.g. level 5 logs "level_reached_5".
        /// </summary>
        private const string c_Analytics_LevelReached_Prefix = "level_reached_";
        #endregion
        /// <summary>
        /// AfterAdCallback asks for a rating when GamesPlayed is a multiple of this, e.g. at 10, 20
        /// or 30 games.
        /// </summary>
        private const int c_AskRateEvery = 10;
        /// <summary>
        /// The last chance is offered only from level index 5 upward. Since m_CurrentLevel starts
        /// at 0, that means after five cleared levels.
        /// </summary>
        private const int c_LastChanceUnlockedLevel = 5;

        [Header("Rendering")]
        public MainCameraBehaviour m_Camera;
        public SecondaryCameraBehaviour m_SecondaryCamera;
        public LineRenderer m_PathRenderer;
        [Header("Settings")]
        public DifficultySettings m_DifficultySettings;
        public string m_EnvironmentName;
        public string m_CharacterName;
        [Header("SubEntities")]
        public UIBehaviour m_UI;
        [Header("Asset references")]
        public GameObject m_CoinPrefab;

        // Managers
        private AdManager m_AdManager;
        private TutorialController m_TutorialController;
        private ControlManager m_ControlManager;
        private CharacterBehaviour m_Character;
        private MapBehaviour m_Map;
        private PlayerProfile m_PlayerProfile;
        private NativeToolsHelper m_NativeHelper;
        private Framework.Audio.SoundManager m_SoundManager;
        private MusicManager m_MusicManager;
        private AchievementManager m_AchievementManager;
        private PrimitiveNative m_NativeManager;
        //Others
        private int m_CurrentLevel;
        /// <summary>
        /// Counts down from m_LevelTime, the current difficulty's time. Their ratio drives the
        /// timer UI and the water height.
        /// </summary>
        private float m_TimeLeft;
        private float m_LevelTime;
        /// <summary>
        /// Scaled time since launch or the last RestartGame, pushed to shaders every frame as
        /// g_GameClock.
        /// </summary>
        private float m_GameClock;
        /// <summary>
        /// Each of the three pause flags gates one part of Update. m_PauseRules should be changed
        /// through PauseRules so the pause button stays in step.
        /// </summary>
        private bool m_PauseRules;
        private bool m_PauseAnimations;
        private bool m_PauseInputs;
        private bool m_LastChanceUsed;
        /// <summary>
        /// Whether OnApplicationPause may pause the game. It is false during the tutorial, while
        /// paused and while the last-chance popup waits.
        /// </summary>
        private bool m_PauseAllowed;
        private EnvironmentData m_EnvironmentData;
        /// <summary>
        /// Incremented by InitializeGeneration, so it is 1 after the first landing. HideCharacter
        /// relies on that.
        /// </summary>
        private float m_TryCount;
        private int m_CoinsCollected;
        private int m_TimeStampGameStart;

        #region GameCompletedFlags
        /// <summary>
        /// One-shot flag: TriggerResumeAllActivities sets it and ConsumeResumeAllActivities clears
        /// it.
        /// </summary>
        private bool m_ResumeAllActivities;
        public delegate bool GameCompletedInterruption(int level);
        /// <summary>
        /// Starting with a handler that returns false means the event is not null from the start,
        /// and that handler never interrupts.
        /// </summary>
        public event GameCompletedInterruption GameCompletedEvent = (int level) => { return false; };
        #endregion

        #region GameCompletedProperties
        public CharacterBehaviour Character
        {
            get
            {
                return m_Character;
            }
        }
        /// <summary>
        /// Write-only. Besides setting the flag, it shows the pause button only while rules are
        /// running.
        /// </summary>
        private bool PauseRules
        {
            set
            {
                m_PauseRules = value;
                m_UI.ShowPauseButton(!value);
            }
        }

        public int CurrentScore
        {
            get
            {
                return m_CurrentLevel;
            }
        }
        public float GameClock
        {
            get
            {
                return m_GameClock;
            }
        }
        #endregion

        #region GameCompletedMethods
        public bool CanResumeAllActivities
        {
            get
            {
                return m_ResumeAllActivities;
            }
        }
        public void TriggerResumeAllActivities()
        {
            m_ResumeAllActivities = true;
        }

        public void ConsumeResumeAllActivities()
        {
            m_ResumeAllActivities = false;
        }

        /// <summary>
        /// Calls each subscriber with the current level and reports whether any of them asked to
        /// interrupt game completion.
        /// </summary>
        public bool GameCompletionInterrupted()
        {
            bool interrupted = false;
            Delegate[] subscribers = GameCompletedEvent.GetInvocationList();
            for (int i = 0; i < subscribers.Length; i++)
            {
                // Uses |= instead of || so every subscriber still runs after one returns true. The
                // array is taken before the loop, so an AchievementData that unsubscribes during
                // its call does not disturb the iteration.
                interrupted |= (bool)subscribers[i].DynamicInvoke(m_CurrentLevel);
            }
            return interrupted;
        }
        #endregion

        void Awake()
        {
            m_ControlManager = Singleton<ControlManager>.Instance;
            m_EnvironmentData = EnvironmentData.GetEnvironmentData(m_EnvironmentName);
            // The map must exist before CreateAndSetCharacter, which links the character to m_Map
            // and parents it to the map.
            GameObject map = Instantiate(m_EnvironmentData.Map);
            map.transform.SetParent(transform);
            m_Map = map.GetComponent<MapBehaviour>();
            m_CurrentLevel = 0;
            //Pause all
            PauseRules = true;
            m_PauseAnimations = true;
            m_PauseInputs = true;

            m_PlayerProfile = PlayerProfile.GetInstance();

            // The profile is initialized before CurrentCharacter and BestScore are read below.
            m_PlayerProfile.Initialize();
            m_PlayerProfile.NewSession();
            CreateAndSetCharacter(m_PlayerProfile.CurrentCharacter);          
            m_TutorialController = GetComponent<TutorialController>();
            m_SoundManager = GetComponent<Framework.Audio.SoundManager>();
            m_MusicManager = GetComponent<MusicManager>();

            m_UI.SetBestLevel(m_PlayerProfile.BestScore);
            m_UI.SetSoundSettings(m_PlayerProfile.SoundEnabled);

            m_AdManager = GetComponent<AdManager>();
            m_NativeHelper = GetComponent<NativeToolsHelper>();
            m_NativeManager = GetComponent<PrimitiveNative>();

            m_AchievementManager = GetComponent<AchievementManager>();
            // Achievements subscribe to GameCompletedEvent here, once the profile is ready for
            // their reward and offline checks.
            m_AchievementManager.ListenToAchievements();


            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;
        }

        private void Start()
        {
            // On success, the callback reports the saved best score.
            m_NativeManager.GameServices.Authenticate(GameServicesAuthCallback);
            GoToLanding();
        }

        public static EnvironmentData GetEnvironmentData()
        {
            return ApplicationController.Instance.m_EnvironmentData;
        }

        void Update()
        {
            // m_GameClock uses scaled delta time, so it stands still while Pause has timeScale at
            // 0.
            float dt = Time.deltaTime;
            m_GameClock += dt;
            Shader.SetGlobalFloat("g_GameClock", m_GameClock);

            // Subsystems update in a fixed order, inputs then character then rules, and each only
            // while its flag is clear.
            if (!m_PauseInputs)
            {
                m_ControlManager.ManualUpdate();
            }
            if (!m_PauseAnimations)
            {
                m_Character.ManualUpdate(dt);
            }
            if (!m_PauseRules)
            {
                UpdateRules(dt);
            }
        }

        #region Methods

        /// <summary>
        /// Reseeds the generators, builds level 0 as a first generation and shows a banner. Players
        /// who have not finished the tutorial skip the landing and go straight into Play.
        /// </summary>
        public void GoToLanding()
        {
            InitializeGeneration();
            PrepareSession();
            // isFirstGeneration keeps NextLevel from starting the tutorial itself. Play starts it
            // instead.
            NextLevel(true);
            m_AdManager.ShowAd(AdManager.AdType.Banner);
            if (!m_PlayerProfile.TutorialDone)
            {
                Play();
            }
        }

        public void Play()
        {
            BeforeNewGame();
            if (!m_PlayerProfile.TutorialDone)
            {
                m_TutorialController.StartTutorial();
            }
        }

        /// <summary>
        /// Re-arms the single last chance and resets water color and music for a new session.
        /// </summary>
        private void PrepareSession()
        {
            m_LastChanceUsed = false;
            TileBehaviour.ChangeWaterColor(true);
            m_MusicManager.ResetMusic();
        }

        /// <summary>
        /// Logs the start, then enables inputs and animations but keeps rules paused. The timer
        /// therefore only begins at the first InputReceived. A stale buffered pause from the
        /// previous run is dropped.
        /// </summary>
        private void BeforeNewGame()
        {
            m_PlayerProfile.SaveCurrentCharacter();
            Analytics.LogEvent(c_Analytics_Event_GameStarted, new Dictionary<string, object>
            {
                {"index", m_TryCount},
                {"item_id", PlayerProfile.GetInstance().CurrentCharacter},
                {"currency_lifetime", PlayerProfile.GetInstance().CurrencyLifetime},
                {"index_lifetime", PlayerProfile.GetInstance().GamesPlayed},
            });
            m_NativeHelper.LoadSaveMeAd();
            m_CoinsCollected = 0;
            PauseRules = true;
            m_PauseInputs = false;
            m_PauseAnimations = false;
            m_BufferedPause = false;
            m_TimeStampGameStart = DateTime.Now.ToTimestamp();
        }
        /// <summary>
        /// Counts a try and reseeds both random generators from the time, so each run gets a
        /// different sequence of levels.
        /// </summary>
        private void InitializeGeneration()
        {
            m_TryCount++;
            LehmerRandom.GlobalInstance.SetSeedFromTime();
            Map.s_LevelRandomGenerator.SetSeedFromTime();
        }

        /// <summary>
        /// Sets the timer to the difficulty of m_CurrentLevel and optionally builds the map. It
        /// then places both cameras and the character. EndTransition passes generate false because
        /// VictoryCallback has already generated the level.
        /// </summary>
        public void NextLevel(bool isFirstGeneration = false, bool generate = true)
        {
            m_UI.SetLevel(m_CurrentLevel);
            DifficultyLevel difficulty = m_DifficultySettings.GetDifficulty(m_CurrentLevel);
            m_TimeLeft = difficulty.Time;
            m_LevelTime = difficulty.Time;
            // Progress 1 means a full timer and a water position of 0.
            UpdateTimeFeedback(1);
            if (generate)
            {
                GenerateLevel(isFirstGeneration);
            }
            m_Camera.Reposition(m_Map.GetCenterPosition(), difficulty.Height);
            m_SecondaryCamera.Reposition();

            ResetCharacter();
            // During the tutorial, app pauses are ignored and the tutorial is set up for this
            // level. It is started only for levels after the first generation.
            if (!m_PlayerProfile.TutorialDone)
            {
                m_PauseAllowed = false;
                m_TutorialController.SetupTutorial(m_CurrentLevel);
                if (!isFirstGeneration)
                {
                    m_TutorialController.StartTutorial();
                }
            }
            else
            {
                m_PauseAllowed = true;
            }
        }

        /// <summary>
        /// Replays the current layout with a full timer and resumes rules and inputs at once. The
        /// last chance uses this.
        /// </summary>
        public void RestartLevel()
        {         
            m_TimeLeft = m_LevelTime;
            m_Map.ResetVisual();
            ResetCharacter();
            PauseRules = false;
            m_PauseInputs = false;
        }

        /// <summary>
        /// Resets the session, level and clock before NextLevel so level 0's difficulty is used.
        /// BeforeNewGame then arms the new run.
        /// </summary>
        public void RestartGame()
        {
            PrepareSession();
            m_CurrentLevel = 0;
            m_GameClock = 0;
            NextLevel(true);
            BeforeNewGame();
        }

        private void GenerateLevel(bool isFirstGeneration)
        {
            DifficultyLevel difficulty = m_DifficultySettings.GetDifficulty(m_CurrentLevel);
            if (m_PlayerProfile.TutorialDone)
            {
                // The map reads its size, moves, fake count and coin settings from the clamped
                // difficulty entry for the current level.
                m_Map.Generate(difficulty.Width, difficulty.Height, difficulty.MinMove, difficulty.MaxMove, difficulty.FakeCount, isFirstGeneration, difficulty.CoinProbability, difficulty.CoinMaxCount);
            }
            else
            {
                m_Map.GenerateTutorialLevel(m_CurrentLevel);
            }
        }

        /// <summary>
        /// Replaces any existing character. SetCharacter must be called before CreateCharacter,
        /// which builds from that data.
        /// </summary>
        public void CreateAndSetCharacter(CharacterData characterData)
        {
            if (m_Character != null)
            {
                Destroy(m_Character.gameObject);
            }

            CharacterBehaviour.SetCharacter(characterData);
            m_Character = CharacterBehaviour.CreateCharacter();
            m_Character.LinkToMap(m_Map);
            m_Character.transform.SetParent(m_Map.transform);
        }

        public void CreateAndSetCharacter(string characterName)
        {
            CreateAndSetCharacter(CharacterData.GetCharacterData(characterName));
        }

        public void ResetCharacter()
        {
            // The character is placed on the map logic's starting tile before it is reset.
            m_Character.SetLastKnownTile(m_Map.GetLogic().GetStartingTile());
            m_Character.Reset();
        }

        public void HideCharacter()
        {
            // On the first try, m_TryCount is 1, so the character stays visible.
            if (m_TryCount > 1)
            {
                m_Character.Hide();

            }
        }

        #endregion

        #region Core
        /// <summary>
        /// Unlocks the character. The achievement screen is queued only when achievementLevel is
        /// above 0, so the default of 0 unlocks without a screen.
        /// </summary>
        public void CharacterRewardInterruption(CharacterData character, int achievementLevel = 0)
        {
            m_PlayerProfile.UnlockCharacter(character.Name, false);
            if (achievementLevel > 0)
            {
                m_UI.QueueAchievementScreen(character, achievementLevel);
            }
        }

        /// <summary>
        /// During the tutorial, input only advances its steps. Otherwise the first input starts the
        /// countdown and the map particles.
        /// </summary>
        public void InputReceived()
        {
            if (!m_PlayerProfile.TutorialDone)
            {
                m_TutorialController.NextStep();
            }
            else
            {
                PauseRules = false;
                m_Map.EnableRelevantParticles();
            }
        }

        public void Victory()
        {
            // The tutorial is marked cleared when level index 2 is won while it is still running.
            if(!m_PlayerProfile.TutorialDone && m_CurrentLevel == 2)
            {
                m_PlayerProfile.TutorialCleared();
                Analytics.LogCompletedTutorialEvent();
            }
            m_UI.StopTimer();
            PauseRules = true;
            m_PauseInputs = true;
        }

        /// <summary>
        /// Freezes rules and inputs and starts the defeat sequence. It stores the music group so a
        /// last chance can restore it after the music reset.
        /// </summary>
        public void Defeat()
        {
            PauseRules = true;
            m_PauseInputs = true;
            StartCoroutine(DefeatCallback());
            m_Map.StartDeathAnimation();
            m_UI.StopTimer();
            m_MusicGroupBeforeSaveMe = m_MusicManager.CurrentGroup;
            m_MusicManager.ResetMusic();
        }

        /// <summary>
        /// Example: with m_LevelTime 20 and 5 s elapsed, progress is 0.75, so the water position is
        /// 0.25.
        /// </summary>
        private void UpdateRules(float dt)
        {
            m_TimeLeft -= dt;
            UpdateTimeFeedback(m_TimeLeft / m_LevelTime);
            if (m_TimeLeft < 0)
            {
                // Death is called on every frame in which rules run and the time is below zero.
                m_Character.Death();
            }
        }

        private void UpdateTimeFeedback(float progress)
        {
            m_UI.SetTimer(progress);
            m_Map.SetWaterPosition(1f - progress);
        }

        public void CoinCollected(Vector3 position)
        {
            m_CoinsCollected++;
            // One unit of currency per coin, passed with the coin's screen position under
            // Camera.main.
            m_PlayerProfile.AddCurrency(1, false, Camera.main.WorldToScreenPoint(position));
        }

        public enum LastChanceDecision
        {
            None,
            Skip,
            Do
        }

        /// <summary>
        /// DefaultSurfaceSprite
        /// </summary>
        private LastChanceDecision m_LastChanceDecision;

        public void SetLastChanceDecision(LastChanceDecision decision)
        {
            m_LastChanceDecision = decision;
        }

        /// <summary>
        /// This int overload lets a UI event pass the choice as a LastChanceDecision value.
        /// </summary>
        [EnumAction(typeof(LastChanceDecision))]
        public void SetLastChanceDecision(int decision)
        {
            SetLastChanceDecision((LastChanceDecision)decision);
        }

        #endregion

        #region Other Services

        /// <summary>
        /// The best score is sent only when authentication succeeds.
        /// </summary>
        private void GameServicesAuthCallback(bool success)
        {
            if (success)
            {
                SendScore(m_PlayerProfile.BestScore);
            }
        }

        private void SendScore(int score)
        {
            m_NativeManager.GameServices.ReportScore(score, "YOUR_LEADERBOARD_ID");
        }

        #endregion

        #region Pause
        private const string c_HiddenObjectsWhilePausedTag = "HiddenWhilePaused";
        private GameObject[] m_HiddenObjects;
        private bool m_BufferedPause;
        private bool m_ReenableVolume;

        /// <summary>
        /// Acts only while rules are running, so it does nothing during transitions or when already
        /// paused. It freezes every flag, hides objects tagged HiddenWhilePaused and keeps them for
        /// Unpause.
        /// </summary>
        public void Pause()
        {
            if (!m_PauseRules)
            {
                m_PauseAllowed = false;
                m_PauseInputs = true;
                m_PauseAnimations = true;
                PauseRules = true;
                m_ControlManager.ResetInputs();
                m_UI.Pause();
                GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(c_HiddenObjectsWhilePausedTag);
                for (int i = 0; i < gameObjects.Length; i++)
                {
                    gameObjects[i].SetActive(false);
                }
                // timeScale 0 also stops m_GameClock and any scaled waits.
                Time.timeScale = 0;
                m_HiddenObjects = gameObjects;
                GetEnvironmentData().SurfaceMaterial.SetFloat("_SnowEnabled", 0);
                // Volume is dropped to 0.2 only if it was on. Unpause restores 1 only in that
                // case, so a muted game stays muted.
                m_ReenableVolume = m_SoundManager.GlobalVolume > 0;
                if (m_ReenableVolume)
                {
                    m_SoundManager.SetGlobalVolume(0.2f);
                    m_MusicManager.Refresh(-1);
                }
            }
        }

        /// <summary>
        /// Undoes Pause: it re-enables the hidden objects it saved, restores time scale and snow,
        /// and allows pausing again.
        /// </summary>
        public void Unpause()
        {
            m_PauseAllowed = true;
            m_PauseInputs = false;
            m_PauseAnimations = false;
            PauseRules = false;
            if (m_ReenableVolume)
            {
                m_SoundManager.SetGlobalVolume(1f);
                m_MusicManager.Refresh(-1);
            }
            for (int i = 0; i < m_HiddenObjects.Length; i++)
            {
                m_HiddenObjects[i].SetActive(true);
            }
            Time.timeScale = 1;
            GetEnvironmentData().SurfaceMaterial.SetFloat("_SnowEnabled", 1);
        }

        /// <summary>
        /// Runs when the app loses focus. If rules are already paused, for example between levels,
        /// the pause is buffered for EndTransition. Otherwise it pauses immediately.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (m_PauseAllowed)
            {
                if (pause)
                {
                    if (m_PauseRules)
                    {
                        m_BufferedPause = true;
                    }
                    else
                    {
                        Pause();
                    }
                }
            }
        }

        IEnumerator BufferedPauseRoutine()
        {
            // Waits for the end of the frame so EndTransition's changes are done. Pause then sees
            // rules running and acts.
            yield return new WaitForEndOfFrame();
            m_BufferedPause = false;
            Pause();
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Captures the cleared level, builds the next one behind the screenshot, then starts both
        /// camera transitions. The main camera's transition ends in EndTransition.
        /// </summary>
        public IEnumerator VictoryCallback()
        {
            // The screenshot is taken before GenerateLevel, so it still shows the cleared level.
            Texture2D screenshot = m_Camera.UpdateScreenshot();
            m_SecondaryCamera.UpdateScreenshot(screenshot, m_Map.GetObjectiveScreenPosition());
            m_SecondaryCamera.ShowScreenshot();

            TileBehaviour.ChangeWaterColor(false);
            // The index is incremented before generating, so the new map uses the next difficulty
            // entry.
            m_CurrentLevel++;
            GenerateLevel(false);
            // Only milestone levels log an event. Example: reaching level 5 logs, reaching level 4
            // does not.
            if (c_AnalyticsLevelReachedEvents.Contains(m_CurrentLevel))
            {
                Analytics.LogEvent(c_Analytics_LevelReached_Prefix + m_CurrentLevel, new Dictionary<string, object>
                {
                    { "currency", m_CoinsCollected},
                    {"time", DateTime.Now.ToTimestamp() - m_TimeStampGameStart }
                });
            }
            float duration = 0.5f;
            m_Camera.PrepareTransition(8, 1, duration, EndTransition);
            m_SecondaryCamera.PrepareTransition(duration);
            yield return new WaitForEndOfFrame();
            // Both transitions are prepared first and started only after two end-of-frame waits.
            yield return new WaitForEndOfFrame();
            m_Camera.StartTransition();
            m_SecondaryCamera.StartTransition();
        }

        /// <summary>
        /// Music group saved in Defeat so that a last chance can return to it.
        /// </summary>
        private int m_MusicGroupBeforeSaveMe;
        IEnumerator DefeatCallback()
        {
            // Real time is used, so the delay does not depend on timeScale.
            yield return new WaitForSecondsRealtime(1.3f);
            bool lastChance = false;
            // Offered at most once per session, from level 5 on. App pauses are blocked while the
            // popup waits.
            if (!m_LastChanceUsed && m_CurrentLevel >= c_LastChanceUnlockedLevel)
            {
                m_PauseAllowed = false;
                m_UI.ShowLastChancePopup();
                // Polls every frame until the UI calls SetLastChanceDecision.
                while (m_LastChanceDecision == LastChanceDecision.None)
                {
                    yield return null;
                }
                m_UI.HideLastChancePopup();
                if (m_LastChanceDecision == LastChanceDecision.Do)
                {
                    m_LastChanceUsed = true;
                    lastChance = true;
                    RestartLevel();
                    m_PauseAllowed = true;
                    m_MusicManager.NotifyLevelReached(m_CurrentLevel);
                    m_MusicManager.Refresh(m_MusicGroupBeforeSaveMe);
                }
                // Reset so the next offer waits for a new choice.
                m_LastChanceDecision = LastChanceDecision.None;
            }
            if (!lastChance)
            {
                Analytics.LogEvent(c_Analytics_Event_GameOver, new Dictionary<string, object>
                    {
                        {"session_index", m_PlayerProfile.Sessions},
                        {"index", m_TryCount},
                        {"index_lifetime", m_PlayerProfile.GamesPlayed},
                        {"level", m_CurrentLevel},
                        {"currency", m_CoinsCollected},
                        {"time", DateTime.Now.ToTimestamp() - m_TimeStampGameStart },
                        {c_Analytics_Parameter_SaveMe, m_LastChanceUsed}
                    });
                // This is computed before SetAndSaveBestScore, so it compares against the previous
                // best.
                bool newBestScore = m_CurrentLevel > m_PlayerProfile.BestScore;
                m_Map.ShowGameOver(m_CurrentLevel);
                m_PlayerProfile.SetAndSaveBestScore(m_CurrentLevel);
                m_UI.SetBestLevel(m_PlayerProfile.BestScore);
                m_UI.GoToGameOverScreen(newBestScore);
                SendScore(m_CurrentLevel);
                m_PlayerProfile.GamePlayed();
                m_PlayerProfile.SaveCurrencyStatus();
                m_AdManager.SetInterstitialCallback(AfterAdCallback);
                // GamesPlayed was incremented just above, so it is at least 1 here. A shown
                // interstitial runs AfterAdCallback when it closes; otherwise it runs now.
                if (!(m_PlayerProfile.GamesPlayed > 0 && m_AdManager.ShowAd(AdManager.AdType.VideoInterstitial)))
                {
                    AfterAdCallback();
                }
            }
        }

        private void AfterAdCallback()
        {
            // Example: with ShouldAskToRate set, the popup shows at GamesPlayed 20 but not at 21.
            if (m_PlayerProfile.ShouldAskToRate && m_PlayerProfile.GamesPlayed % c_AskRateEvery == 0)
            {
                m_NativeHelper.ShowRateAppPopup();
            }
            // Reseeds and counts the next try, ready for the following run.
            InitializeGeneration();
        }

        /// <summary>
        /// Runs when the main camera transition ends. It hides the screenshot and sets up the level
        /// that was already generated, using NextLevel with generate false. In the tutorial, rules
        /// stay paused for its steps. A pause buffered during the transition is applied afterwards.
        /// </summary>
        private void EndTransition()
        {
            m_SecondaryCamera.HideScreenshot();
            if (m_PlayerProfile.TutorialDone)
            {
                PauseRules = false;
            }
            m_PauseInputs = false;
            NextLevel(false, false);
            m_MusicManager.NotifyLevelReached(m_CurrentLevel);
            m_Map.EnableRelevantParticles();
            if (m_BufferedPause)
            {
                StartCoroutine(BufferedPauseRoutine());
            }
        }
        #endregion

        #region AnalyticsConstants
        /// <summary>
        /// Levels that trigger a level-reached analytics event in VictoryCallback.
        /// </summary>
        static readonly List<int> c_AnalyticsLevelReachedEvents = new List<int>{ 1, 2, 3, 5, 7, 10, 15, 20, 30, 40 ,50, 70, 100 };
        #endregion

        #region Debug
        public uint GetSeed()
        {
            // The seed of the global generator that InitializeGeneration last set from the time.
            return LehmerRandom.GlobalInstance.Seed;
        }

        public void CheatNext()
        {
        }

        public void CheatRegenerate()
        {
        }

        public void ResetSave()
        {
        }
        #endregion
    }
}
