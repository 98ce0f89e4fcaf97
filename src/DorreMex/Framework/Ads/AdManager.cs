/*
 * Coordinates every ad in the game from one singleton component. In Awake it takes the AdPlatform
 * on the same GameObject, reads the player profile, asks the platform to create each enabled ad
 * type and start its load, and keeps the created ads in a list that Update ticks every frame. Game
 * code then loads, shows and hides ads by AdType through the API methods, which skip banners and
 * interstitials once the profile says ads are removed but never skip rewarded videos for that
 * reason. Ads report back through internal methods: AdSeen and AdClicked update session counters,
 * the profile and analytics, while NotifyFullScreenAdDisplayed restarts the shared spacing between
 * full-screen ads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DorreMex.Framework.EditorTools;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.Localization;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Save;

namespace DorreMex.Framework.Ads
{
    /// <summary>
    /// Must sit on a GameObject together with an AdPlatform subclass, since Awake fetches the
    /// platform with GetComponent and uses it right away.
    /// </summary>
    public class AdManager : SingletonMonoBehaviour<AdManager>
    {
        /// <summary>
        /// The int overloads of LoadAd, ShowAd and HideAd cast editor ints straight to these
        /// values, so their order fixes the numbers used in UnityEvents: Banner is 0 and
        /// RewardedVideo is 3.
        /// </summary>
        public enum AdType
        {
            Banner,
            StaticInterstitial,
            VideoInterstitial,
            RewardedVideo
        }
        
        /// <summary>
        /// Values passed to a custom status receiver by BaseAd.SendAdStatusNotification;
        /// LoadSuccess and LoadError follow load results, the others follow the provider's show,
        /// hide and click events.
        /// </summary>
        public enum AdStatus
        {
            Show,
            ShowError,
            Hide,
            Click,
            LoadSuccess,
            LoadError
        }
        
        /// <summary>
        /// Callback type stored per ad by SetCustomStatusReceiver; through this class only banners
        /// can get one, via SetCustomAdReceiver.
        /// </summary>
        public delegate void AdCustomStatusReceiver(AdStatus status);

        // (Optional) Global time between fullscreen ads (interstitials and videos, not rewarded) in seconds
        public float m_TimeBetweenFullScreenAds = 60.0f;
        
        [Header("Global Setup")]
        
        [Header("Banners")]
        public bool m_EnableBanners;
        /// <summary>
        /// When true, Awake asks the banner to show right after its first Load; if it is not ready
        /// yet, the banner remembers the request and shows once loading succeeds.
        /// </summary>
        public bool m_ShowBannerOnLoad;
        
        [Header("Static Interstitials")]
        public bool m_EnableStaticInterstitials;
        /// <summary>
        /// Upper bound on static interstitial displays for this instance; 0 means no limit. Passed
        /// through the platform factory to BaseInterstitialAd.
        /// </summary>
        public int m_StaticInterstitialMaxCount;
        /// <summary>
        /// Show attempts after which a static interstitial may ignore the time gap. With 3, the
        /// third attempt on a ready ad since the last full-screen ad passes even if the gap has not
        /// elapsed; 0 turns this path off.
        /// </summary>
        public int m_StaticInterstitialEvery;
        
        [Header("Video Interstitials")]
        public bool m_EnableVideoInterstitials;
        /// <summary>
        /// Same meaning as the static interstitial max count, for video interstitials.
        /// </summary>
        public int m_VideoInterstitialMaxCount;
        /// <summary>
        /// Same meaning as the static every-N setting; the two kinds keep separate attempt counters
        /// but share one time gap.
        /// </summary>
        public int m_VideoInterstitialEvery;
        
        [Header("Rewarded Ads")]
        public bool m_EnableRewardedAds;
        
        /// <summary>
        /// When set, the last full-screen timestamp starts at 0 instead of now, so the time check
        /// can pass for the first interstitial of the session.
        /// </summary>
        [Header("Full Screen Ads")]
        public bool m_FirstFullScreenRegardlessOfTime = false;

        [Header("Test")]
        public List<string> m_TestDevices;

        /// <summary>
        /// These GameObjects are turned off at startup when the profile already removed ads, and
        /// again whenever RemoveAds runs.
        /// </summary>
        [Header("Remove Ads")]
        public List<GameObject> m_NoAdsElements;

        /// <summary>
        /// Lets ad objects ask the platform for data such as the API key inside their constructors.
        /// </summary>
        internal AdPlatform ActivePlatform => m_ActivePlatform;
        
        /// <summary>
        /// Tag used when callers give none; the IronSource rewarded video compares against it to
        /// decide whether to pass a placement name.
        /// </summary>
        internal const string DEFAULT_TAG = "default";

        private AdPlatform m_ActivePlatform;

        /// <summary>
        /// Holds the removed-ads flag and lifetime ad statistics; assigned in LoadAdProfile before
        /// any ad is created.
        /// </summary>
        private BasePlayerProfile m_Profile;
        
        /// <summary>
        /// Each slot stays null when its type is disabled; apart from the rewarded video, it also
        /// stays null when ads were already removed at startup.
        /// </summary>
        private BaseBannerAd m_Banner;
        private BaseStaticInterstitialAd m_StaticInterstitial;
        private BaseVideoInterstitialAd m_VideoInterstitial;
        private BaseRewardedVideoAd m_RewardedVideo;

        /// <summary>
        /// Holds only the ads actually created in Awake; Update and GetDebugInfo walk this list, so
        /// a disabled type costs nothing per frame.
        /// </summary>
        private List<BaseAd> m_EnabledAds;

        /// <summary>
        /// Per-session counters that start at 0 for each AdManager instance; analytics receives
        /// them alongside the profile's lifetime totals.
        /// </summary>
        private int m_BannersSeenThisSession = 0;
        private int m_BannersClickedThisSession = 0;
        private int m_InterstitialsSeenThisSession = 0;
        private int m_InterstitialsClickedThisSession = 0;
        private int m_RewardedVideosSeenThisSession = 0;
        private int m_RewardedVideosClickedThisSession = 0;

        /// <summary>
        /// DateTime.ToTimestamp value of the last full-screen close, or the start point set by
        /// InitializeTimeConditions. NotifyFullScreenAdDisplayed moves it, and
        /// CheckFullScreenTimeCondition measures from it.
        /// </summary>
        private int m_LastFullScreenAdTimeStamp;

        // Unity Events
        // -------------------------------------------------------------------------------------------------------------
        #region Unity Events

        public void Awake()
        {
            // The profile is loaded before any ad is created because AdsRemoved reads m_Profile,
            // and the platform is initialized before any factory call.
            m_ActivePlatform = GetComponent<AdPlatform>();
            LoadAdProfile();
            m_ActivePlatform.Initialize();

            m_EnabledAds = new List<BaseAd>();

            // Banners and both interstitial kinds are skipped when ads are removed; the rewarded
            // video below is created regardless of that flag.
            if (!AdsRemoved && m_EnableBanners)
            {
                m_Banner = m_ActivePlatform.CreateBanner(this);
                m_Banner.Load();
                if (m_ShowBannerOnLoad)
                {
                    // ShowAd applies the AdsRemoved check again and, if the banner is still
                    // loading, only marks it to show on load.
                    ShowAd(AdType.Banner);
                }
                m_EnabledAds.Add(m_Banner);
            }
            
            if (!AdsRemoved && m_EnableStaticInterstitials)
            {
                m_StaticInterstitial = m_ActivePlatform.CreateStaticInterstitial(this, m_StaticInterstitialMaxCount, m_StaticInterstitialEvery);
                m_StaticInterstitial.Load();
                m_EnabledAds.Add(m_StaticInterstitial);
            }
            
            if (!AdsRemoved && m_EnableVideoInterstitials)
            {
                m_VideoInterstitial = m_ActivePlatform.CreateVideoInterstitial(this, m_VideoInterstitialMaxCount, m_VideoInterstitialEvery);
                m_VideoInterstitial.Load();
                m_EnabledAds.Add(m_VideoInterstitial);
            }
            
            if (m_EnableRewardedAds)
            {
                m_RewardedVideo = m_ActivePlatform.CreateRewardedVideo(this);
                m_RewardedVideo.Load();
                m_EnabledAds.Add(m_RewardedVideo);
            }
            
            // Sets the starting point of the full-screen spacing, either now or 0, depending on
            // m_FirstFullScreenRegardlessOfTime.
            InitializeTimeConditions();
            
            // Platform hook that runs after every enabled ad has been created and has issued its
            // first load.
            m_ActivePlatform.PostInitialization();
        }
        
        private void Update()
        {
            // Ticks each created ad so that ads which manage their own requests can count down and
            // retry after a load error.
            for (int i = 0; i < m_EnabledAds.Count; ++i)
            {
                m_EnabledAds[i].Update();
            }
        }

        #endregion
        // End Unity Events
        // -------------------------------------------------------------------------------------------------------------

        // Remove ads
        // -------------------------------------------------------------------------------------------------------------
        #region Removing ads

        public bool AdsRemoved => m_Profile.AdsRemoved;

        /// <summary>
        /// If the profile is not initialized, only an error is logged: m_Profile is still kept, and
        /// the no-ads elements are not turned off here.
        /// </summary>
        private void LoadAdProfile()
        {
            m_Profile = BasePlayerProfile.Instance;
            if (m_Profile.IsInitialized)
            {
                if (AdsRemoved)
                {
                    RemoveNoAdsElements();
                }
            }
            else
            {
                Debug.LogError("Trying to load ad profile before player profile is loaded");
            }
        }

        /// <summary>
        /// Stores the choice in the profile, turns off the no-ads elements and hides a showing
        /// banner. Interstitials created earlier stay alive, but LoadAd, ShowAd and HideAd ignore
        /// them from now on because AdsRemoved is read on each call.
        /// </summary>
        public void RemoveAds()
        {
            m_Profile.RemoveAds();
            
            RemoveNoAdsElements();
            
            if (m_Banner != null)
            {
                m_Banner.Hide();
            }
        }

        /// <summary>
        /// Elements are only deactivated by a later RemoveNoAdsElements call, so an element
        /// registered after ads were removed stays active.
        /// </summary>
        public void RegisterNoAdsElements(GameObject element)
        {
            m_NoAdsElements.Add(element);
        }

        private void RemoveNoAdsElements()
        {
            for (int i = 0; i < m_NoAdsElements.Count; ++i)
            {
                m_NoAdsElements[i].SetActive(false);
            }
        }

        #endregion
        // End Remove ads
        // -------------------------------------------------------------------------------------------------------------
        
        // API
        // -------------------------------------------------------------------------------------------------------------
        #region API

        public BaseAd GetAd(AdType adType)
        {
            // Returns the stored slot, which is null for a type that was not created in Awake; an
            // unknown value also falls through to null.
            switch (adType)
            {
                case AdType.Banner:
                    return m_Banner;
                case AdType.StaticInterstitial:
                    return m_StaticInterstitial;
                case AdType.VideoInterstitial:
                    return m_VideoInterstitial;
                case AdType.RewardedVideo:
                    return m_RewardedVideo;
            }

            return null;
        }

        public void ChangeTimeBetweenFullscreenAds(int time)
        {
            // Takes whole seconds. A value of 0 or less switches off the time path of
            // CheckFullScreenTimeCondition.
            m_TimeBetweenFullScreenAds = time;
        }
        
        public void LoadAd(AdType adType, string tag = DEFAULT_TAG)
        {
            // Rewarded videos load whether or not ads are removed; the other types are skipped
            // once ads are removed. Each ad's own _Load ignores the call while a load is running
            // or the ad is already ready.
            switch (adType)
            {
                case AdType.Banner:
                    if (!AdsRemoved)
                    {
                        m_Banner.Load(tag);
                    }
                    break;
                case AdType.StaticInterstitial:
                    if (!AdsRemoved)
                    {
                        m_StaticInterstitial.Load(tag);
                    }
                    break;
                case AdType.VideoInterstitial:
                    if (!AdsRemoved)
                    {
                        m_VideoInterstitial.Load(tag);
                    }
                    break;
                case AdType.RewardedVideo:
                    m_RewardedVideo.Load(tag);
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the ad's own show logic requested a display. It returns false
        /// when ads are removed, when the ad is not ready, or when an interstitial's count or
        /// spacing rules refuse the show.
        /// </summary>
        public bool ShowAd(AdType adType, string tag = DEFAULT_TAG)
        {
            switch (adType)
            {
                case AdType.Banner:
                    if (!AdsRemoved)
                    {
                        return m_Banner.Show(tag);
                    }
                    break;
                case AdType.StaticInterstitial:
                    if (!AdsRemoved)
                    {
                        return m_StaticInterstitial.Show(tag);
                    }
                    break;
                case AdType.VideoInterstitial:
                    if (!AdsRemoved)
                    {
                        return m_VideoInterstitial.Show(tag);
                    }
                    break;
                case AdType.RewardedVideo:
                    return m_RewardedVideo.Show(tag);
            }

            return false;
        }
        
        public void HideAd(AdType adType)
        {
            // Only banners really hide; Hide on an interstitial or rewarded video ends in a
            // warning from its _Hide.
            switch (adType)
            {
                case AdType.Banner:
                    if (!AdsRemoved)
                    {
                        m_Banner.Hide();
                    }
                    break;
                case AdType.StaticInterstitial:
                    if (!AdsRemoved)
                    {
                        m_StaticInterstitial.Hide();
                    }
                    break;
                case AdType.VideoInterstitial:
                    if (!AdsRemoved)
                    {
                        m_VideoInterstitial.Hide();
                    }
                    break;
                case AdType.RewardedVideo:
                    m_RewardedVideo.Hide();
                    break;
            }
        }
        
        // These methods are to easily use AdFlow in the Editor via UnityEvents
        [EnumAction(typeof(AdType))]
        public void LoadAd(int adType)
        {
            // An int outside 0 to 3 matches no case in the switch and does nothing.
            LoadAd((AdType)adType);
        }
        
        [EnumAction(typeof(AdType))]
        public void ShowAd(int adType)
        {
            // The bool result is not passed on, since this overload returns void.
            ShowAd((AdType)adType);
        }

        [EnumAction(typeof(AdType))]
        public void HideAd(int adType)
        {
            HideAd((AdType)adType);
        }

        #endregion
        // End API
        // -------------------------------------------------------------------------------------------------------------

        // Time conditions
        // -------------------------------------------------------------------------------------------------------------
        #region Time conditions

        internal void NotifyFullScreenAdDisplayed(int offset = 0)
        {
            // Null-conditional because either interstitial kind may be disabled. Resetting both
            // attempt counters makes the every-N count start over after any full-screen ad,
            // including rewarded videos, which call this method too.
            m_StaticInterstitial?.ResetInterstitialEvery();
            m_VideoInterstitial?.ResetInterstitialEvery();
            // The offset is added to now, so a positive offset pushes the next allowed time later
            // by that many timestamp units.
            m_LastFullScreenAdTimeStamp = DateTime.Now.ToTimestamp() + offset;
        }

        internal bool CheckFullScreenTimeCondition()
        {
            // The comparison is strict. With a gap of 60 and the last ad at 1000, now 1060 fails
            // and 1061 passes. A gap of 0 or less makes this always false, leaving only the
            // every-N path.
            return m_TimeBetweenFullScreenAds > 0.0f && DateTime.Now.ToTimestamp() - m_LastFullScreenAdTimeStamp > m_TimeBetweenFullScreenAds;
        }

        private void InitializeTimeConditions()
        {
            // A stored 0 makes the elapsed value equal to the current timestamp itself, so the
            // check passes whenever that timestamp is larger than the gap. Otherwise the first
            // full-screen ad waits a full gap from startup.
            if (m_FirstFullScreenRegardlessOfTime)
            {
                m_LastFullScreenAdTimeStamp = 0;
            }
            else
            {
                m_LastFullScreenAdTimeStamp = DateTime.Now.ToTimestamp();
            }
        }

        #endregion
        // End Time conditions
        // -------------------------------------------------------------------------------------------------------------

        // Ad Event forwarders
        // -------------------------------------------------------------------------------------------------------------
        #region Ad Event forwarders

        public void SetCustomAdReceiver(AdType adType, AdCustomStatusReceiver receiver)
        {
            // Only the Banner case exists: receivers for other types are silently ignored, and
            // none is set once ads are removed.
            switch (adType)
            {
                case AdType.Banner:
                    if (!AdsRemoved)
                    {
                        m_Banner.SetCustomStatusReceiver(receiver);
                    }
                    break;
            }
        }

        public void SetRewardCallback(Action<bool> rewardCallback)
        {
            // The callback gets true only when the reward event arrived before the video closed;
            // see BaseRewardedVideoAd.OnHide.
            m_RewardedVideo.SetRewardCallback(rewardCallback);
        }

        public void SetInterstitialCallback(Action callback)
        {
            // Both interstitial kinds share one callback, which BaseInterstitialAd.OnHide invokes
            // after the spacing has been restarted.
            if (m_StaticInterstitial != null)
            {
                m_StaticInterstitial.SetCallback(callback);
            }

            if (m_VideoInterstitial != null)
            {
                m_VideoInterstitial.SetCallback(callback);
            }
        }
        
        #endregion
        // End Ad Event forwarders
        // -------------------------------------------------------------------------------------------------------------

        #region Ad Statistics

        internal void AdSeen(AdType type, string tag = DEFAULT_TAG)
        {
            // Called from BaseAd.OnShow with the tag stored by the last Show. Static and video
            // interstitials share one session counter, one profile counter and one analytics
            // event, so that event cannot tell them apart.
            switch (type)
            {
                case AdType.Banner:
                    ++m_BannersSeenThisSession;
                    m_Profile.SeenBanner();
                    Analytics.Analytics.LogAdBannerShown(tag, m_Profile.Sessions, m_BannersSeenThisSession, m_Profile.BannersSeenLifetime);
                    break;
                case AdType.StaticInterstitial:
                    ++m_InterstitialsSeenThisSession;
                    m_Profile.SeenInterstitial();
                    Analytics.Analytics.LogAdInterstitialShown(tag, m_Profile.Sessions, m_InterstitialsSeenThisSession, m_Profile.InterstitialsSeenLifetime);
                    break;
                case AdType.VideoInterstitial:
                    ++m_InterstitialsSeenThisSession;
                    m_Profile.SeenInterstitial();
                    Analytics.Analytics.LogAdInterstitialShown(tag, m_Profile.Sessions, m_InterstitialsSeenThisSession, m_Profile.InterstitialsSeenLifetime);
                    break;
                case AdType.RewardedVideo:
                    ++m_RewardedVideosSeenThisSession;
                    m_Profile.SeenRewardedVideo();
                    Analytics.Analytics.LogAdRewardedShown(tag, m_Profile.Sessions, m_RewardedVideosSeenThisSession, m_Profile.RewardedVideosSeenLifetime);
                    break;
            }
        }

        internal void AdClicked(AdType type, string tag = DEFAULT_TAG)
        {
            // Called from BaseAd.OnClick; counts the same way as AdSeen, with both interstitial
            // kinds merged.
            switch (type)
            {
                case AdType.Banner:
                    ++m_BannersClickedThisSession;
                    m_Profile.ClickedBanner();
                    Analytics.Analytics.LogAdBannerClicked(tag, m_Profile.Sessions, m_BannersClickedThisSession, m_Profile.BannersClickedLifetime);
                    break;
                case AdType.StaticInterstitial:
                    ++m_InterstitialsClickedThisSession;
                    m_Profile.ClickedInterstitial();
                    Analytics.Analytics.LogAdInterstitialClicked(tag, m_Profile.Sessions, m_InterstitialsClickedThisSession, m_Profile.InterstitialsClickedLifetime);
                    break;
                case AdType.VideoInterstitial:
                    ++m_InterstitialsClickedThisSession;
                    m_Profile.ClickedInterstitial();
                    Analytics.Analytics.LogAdInterstitialClicked(tag, m_Profile.Sessions, m_InterstitialsClickedThisSession, m_Profile.InterstitialsClickedLifetime);
                    break;
                case AdType.RewardedVideo:
                    ++m_RewardedVideosClickedThisSession;
                    m_Profile.ClickedRewardedVideo();
                    Analytics.Analytics.LogAdRewardedClicked(tag, m_Profile.Sessions, m_RewardedVideosClickedThisSession, m_Profile.RewardedVideosClickedLifetime);
                    break;
            }
        }
        
        #endregion
        
        // Debug
        // -------------------------------------------------------------------------------------------------------------
        #region Debug info

        /// <summary>
        /// Provides debug info on ads state
        /// </summary>
        public string GetDebugInfo()
        {
            // Produces one line per created ad in creation order (banner, static, video,
            // rewarded), each ending in the newline from the ad's own GetDebugInfo.
            StringBuilder sb = new StringBuilder();
            foreach (BaseAd ad in m_EnabledAds)
            {
                sb.Append(ad.GetDebugInfo());
            }

            return sb.ToString();
        }
        
        #endregion
    }
}
