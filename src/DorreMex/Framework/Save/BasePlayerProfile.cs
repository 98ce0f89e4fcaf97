/*
 * Keeps per-player counters and flags in PlayerPrefs through field objects, behind one lazily
 * built profile. Instance finds the assembly's single non-abstract subclass, runs its static
 * constructor and then creates it if that did not. Initialize must run before any property or
 * method is used, because the fields stay null until then. Each counter method adds one and saves
 * at once, and NewSession also reports the new session total to analytics.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DorreMex.Framework.Save
{
    /// <summary>
    /// Profile data every game keeps: sessions, games played, rating, ad removal and ad counters. Instance
    /// creates the game's one concrete subclass; its fields are created by Initialize.
    /// </summary>
    public abstract class BasePlayerProfile
    {
        /// <summary>
        /// Set by Instance, or earlier by the subclass's static constructor through Instance.
        /// </summary>
        private static BasePlayerProfile s_Instance;

        /// <summary>
        /// The base Initialize never creates this field. A subclass must assign it before
        /// ShouldAskToRate or HasRatedGame is used.
        /// </summary>
        protected BoolPlayerPrefsField m_ShouldAskToRate;

        private IntPlayerPrefsField m_Sessions;
        private IntPlayerPrefsField m_GamesPlayed;
        private BoolPlayerPrefsField m_AdsRemoved;
        private IntPlayerPrefsField m_BannersSeen;
        private IntPlayerPrefsField m_InterstitialsSeen;
        private IntPlayerPrefsField m_RewardedVideosSeen;
        private IntPlayerPrefsField m_BannersClicked;
        private IntPlayerPrefsField m_InterstitialsClicked;
        private IntPlayerPrefsField m_RewardedVideosClicked;

        public static BasePlayerProfile Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // Searches only this assembly. Single throws when there is no concrete
                    // subclass or more than one.
                    Type profileType = typeof(BasePlayerProfile).Assembly.GetTypes().Single(type => type.IsSubclassOf(typeof(BasePlayerProfile)) && !type.IsAbstract);
                    // The subclass's static constructor may already create the profile through Instance.
                    RuntimeHelpers.RunClassConstructor(profileType.TypeHandle);
                    // Skipped when the static constructor has already filled s_Instance.
                    if (s_Instance == null)
                    {
                        // true allows a non-public parameterless constructor.
                        s_Instance = (BasePlayerProfile)Activator.CreateInstance(profileType, true);
                    }
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Instance never calls Initialize, so callers use this flag to see whether it has run.
        /// Nothing resets it.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// (Re)reads every field from PlayerPrefs; values set but not saved are dropped.
        /// </summary>
        public virtual void Initialize()
        {
            // These strings are the stored PlayerPrefs keys. Renaming one makes the field start
            // again at its default.
            m_Sessions = new IntPlayerPrefsField("Sessions", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_GamesPlayed = new IntPlayerPrefsField("GamesPlayed", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_AdsRemoved = new BoolPlayerPrefsField("AdsRemoved", false, PlayerPrefsField<bool>.MergeMethod.Replace);
            m_BannersSeen = new IntPlayerPrefsField("BannersSeen", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_InterstitialsSeen = new IntPlayerPrefsField("InterstitialsSeen", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_RewardedVideosSeen = new IntPlayerPrefsField("RewardedVideosSeen", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_BannersClicked = new IntPlayerPrefsField("BannersClicked", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_InterstitialsClicked = new IntPlayerPrefsField("InterstitialsClicked", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_RewardedVideosClicked = new IntPlayerPrefsField("RewardedVideosClicked", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            // Set only after every field exists.
            IsInitialized = true;
        }

        #region Sessions and games
        public int Sessions
        {
            get { return m_Sessions.GetValue(); }
        }

        public void NewSession()
        {
            Increment(m_Sessions);
            // Logs the count after incrementing, so the third session logs 3.
            Analytics.Analytics.LogSession(Sessions);
        }

        public int GamesPlayed
        {
            get { return m_GamesPlayed.GetValue(); }
        }

        public void GamePlayed()
        {
            Increment(m_GamesPlayed);
        }
        #endregion

        #region Rating
        public bool ShouldAskToRate
        {
            get { return m_ShouldAskToRate.GetValue(); }
        }

        public void HasRatedGame()
        {
            // Written and saved at once. Nothing in this class sets it back to true.
            m_ShouldAskToRate.SetValue(false);
            m_ShouldAskToRate.Save();
        }
        #endregion

        #region Ads
        public bool AdsRemoved
        {
            get { return m_AdsRemoved.GetValue(); }
        }

        public void RemoveAds()
        {
            // Saved at once, so the ad removal survives a restart.
            m_AdsRemoved.SetValue(true);
            m_AdsRemoved.Save();
        }

        public int BannersSeenLifetime
        {
            get { return m_BannersSeen.GetValue(); }
        }

        public int InterstitialsSeenLifetime
        {
            get { return m_InterstitialsSeen.GetValue(); }
        }

        public int RewardedVideosSeenLifetime
        {
            get { return m_RewardedVideosSeen.GetValue(); }
        }

        public int BannersClickedLifetime
        {
            get { return m_BannersClicked.GetValue(); }
        }

        public int InterstitialsClickedLifetime
        {
            get { return m_InterstitialsClicked.GetValue(); }
        }

        public int RewardedVideosClickedLifetime
        {
            get { return m_RewardedVideosClicked.GetValue(); }
        }

        public void SeenBanner()
        {
            Increment(m_BannersSeen);
        }

        public void SeenInterstitial()
        {
            Increment(m_InterstitialsSeen);
        }

        public void SeenRewardedVideo()
        {
            Increment(m_RewardedVideosSeen);
        }

        public void ClickedBanner()
        {
            Increment(m_BannersClicked);
        }

        public void ClickedInterstitial()
        {
            Increment(m_InterstitialsClicked);
        }

        public void ClickedRewardedVideo()
        {
            Increment(m_RewardedVideosClicked);
        }
        #endregion

        /// <summary>
        /// Adds one in memory, then Save writes the value and flushes PlayerPrefs, so a stored 4
        /// becomes 5. Each counter call costs one flush.
        /// </summary>
        private static void Increment(IntPlayerPrefsField field)
        {
            field.AlterValue(1);
            field.Save();
        }
    }
}
