/*
 * Fans each game analytics event out to a fixed set of back ends. The static Analytics facade
 * holds one instance per platform and forwards every call to each of them in order.
 * AnalyticsPlatform turns the typed calls (sessions, levels, ads, rating prompts, gifts and so on)
 * into an event name plus a string-keyed dictionary and hands it to its abstract LogEvent, which
 * each subclass maps onto its own SDK. FacebookAnalytics sends events and purchases through
 * FacebookManager; the Unity subclass lives in its own file.
 */
using DorreMex.Framework.Facebook;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Analytics
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds no state besides the platform list, so callers need no setup; the static constructor
    /// runs on first use of any member.
    /// </summary>
    public static class Analytics
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards. Its order is the order
        /// in which platforms receive each event.
        /// </summary>
        private static List<AnalyticsPlatform> s_EnabledAnalytics;

        static Analytics()
        {
            // Facebook is added before Unity, so for every call Facebook logs first. A new back
            // end needs only a further Add of an AnalyticsPlatform subclass.
            s_EnabledAnalytics = new List<AnalyticsPlatform>();
            s_EnabledAnalytics.Add(new FacebookAnalytics());
            s_EnabledAnalytics.Add(new UnityAnalytics());
        }

        /// <summary>
        /// sessionLifetime reaches each platform as the index_lifetime value of a "session" event.
        /// </summary>
        public static void LogSession(int sessionLifetime)
        {
            // Every method below follows this pattern: a plain loop with no try/catch. An
            // exception from one platform propagates to the caller, and the platforms after it
            // miss that event.
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogSession(sessionLifetime);
            }
        }

        public static void LogGameStarted(int gameLifetime)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGameStarted(gameLifetime);
            }
        }

        public static void LogLevelReachedEvent(int level)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogLevelReachedEvent(level);
            }
        }

        public static void LogCompletedTutorialEvent()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogCompletedTutorialEvent();
            }
        }

        public static void LogUnlockedAchievementEvent(string achievementname)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogUnlockedAchievementEvent(achievementname);
            }
        }

        public static void LogSaveMe(int level)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogSaveMe(level);
            }
        }

        public static void LogAskRate()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRate();
            }
        }

        public static void LogAskRateLater()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRateLater();
            }
        }

        public static void LogAskRateNow()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRateNow();
            }
        }

        public static void LogAskRateNever()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRateNever();
            }
        }

        public static void LogRateIntent()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogRateIntent();
            }
        }

        /// <summary>
        /// The ad counters are passed through unchanged; AnalyticsPlatform.LogAdBannerShown shows
        /// which counter lands under which key.
        /// </summary>
        public static void LogAdBannerShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdBannerShown(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogAdBannerClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdBannerClicked(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogAdInterstitialShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdInterstitialShown(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogAdInterstitialClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdInterstitialClicked(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogAdRewardedShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdRewardedShown(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogAdRewardedClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdRewardedClicked(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogShareIntentGame()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogShareIntentGame();
            }
        }

        public static void LogShareIntentScore()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogShareIntentScore();
            }
        }

        public static void LogShareIntentSkinUnlocked(string skinid)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogShareIntentSkinUnlocked(skinid);
            }
        }

        /// <summary>
        /// Purchases skip the base class's event building and go to each platform's own
        /// LogPurchaseEvent, since they need the Product's metadata rather than a dictionary.
        /// </summary>
        public static void LogPurchaseEvent(Product product)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogPurchaseEvent(product);
            }
        }

        public static void LogSkinUnlockCurrency(string skinid)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogSkinUnlockCurrency(skinid);
            }
        }

        /// <summary>
        /// newitem reaches the platforms as the "success" flag of a "gacha" event.
        /// </summary>
        public static void LogGacha(bool newitem)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGacha(newitem);
            }
        }

        /// <summary>
        /// multiplierReward is nullable. Null means no bonus was applied, and the platform then
        /// reports the base reward as the total.
        /// </summary>
        public static void LogGift(int indexLifetime, int baseReward, int? multiplierReward)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGift(indexLifetime, baseReward, multiplierReward);
            }
        }

        public static void LogGameServicesLogin()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGameServicesLogin();
            }
        }

        public static void LogEvent(string eventName)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogEvent(eventName);
            }
        }

        /// <summary>
        /// The three LogEvent overloads send custom events with no data, with data, or with data
        /// and a value to sum. Each one reaches the matching abstract overload.
        /// </summary>
        public static void LogEvent(string eventName, Dictionary<string, object> data)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogEvent(eventName, data);
            }
        }

        public static void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogEvent(eventName, data, valueToSum);
            }
        }
    }

    /// <summary>
    /// Routes events and purchases to FacebookManager. All typed events from the base class arrive
    /// here as one of the three LogEvent overloads.
    /// </summary>
    class FacebookAnalytics : AnalyticsPlatform
    {
        public FacebookAnalytics(): base()
        {
        }

        public override void LogPurchaseEvent(Product product)
        {
            // Reports the store's localized price, ISO currency code and product id for the
            // purchased item.
            FacebookManager.LogPurchase(product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.id);
        }

        public override void LogEvent(string eventName)
        {
            // FacebookManager.LogEvent takes the name, then the value to sum, then the parameters.
            // The overloads without a value pass null in the middle slot; this one passes null for
            // both.
            FacebookManager.LogEvent(eventName, null, null);
        }

        public override void LogEvent(string eventName, Dictionary<string, object> data)
        {
            FacebookManager.LogEvent(eventName, null, data);
        }

        public override void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum)
        {
            // Only this overload fills the value-to-sum argument, taken from the caller's float.
            FacebookManager.LogEvent(eventName, valueToSum, data);
        }
    }

    /// <summary>
    /// Template for back ends. The non-virtual methods fix each event's name and parameter keys, so
    /// every platform reports the same schema, and a subclass only implements the four abstract
    /// members at the end.
    /// </summary>
    public abstract class AnalyticsPlatform
    {
        protected AnalyticsPlatform()
        {
        }

        public void LogSession(int sessionLifetime)
        {
            var p = new Dictionary<string, object>();
            // Value types vary per event. session, game_start and level_reached store their
            // counters as strings; save_me, the ad events and gift store ints; gacha stores a
            // bool. A back end receives each boxed value with that type.
            p["index_lifetime"]= sessionLifetime.ToString();
            LogEvent("session", p);
        }

        public void LogGameStarted(int lifetime)
        {
            var p = new Dictionary<string, object>();
            p["index_lifetime"]= lifetime.ToString();
            LogEvent("game_start", p);
        }

        public void LogLevelReachedEvent(int level)
        {
            var p = new Dictionary<string, object>();
            p["level"]= level.ToString();
            LogEvent("level_reached", p);
        }

        /// <summary>
        /// Events without parameters use the one-argument overload, so platforms get no dictionary
        /// at all.
        /// </summary>
        public void LogCompletedTutorialEvent()
        {
            LogEvent("tutorial_completed");
        }

        /// <summary>
        /// The achievement id is sent under the generic key item_id, the same key used for skins.
        /// </summary>
        public void LogUnlockedAchievementEvent(string achievement_id)
        {
            var p = new Dictionary<string, object>();
            p["item_id"] = achievement_id;
            LogEvent("achievement_unlocked", p);
        }

        public void LogSaveMe(int level)
        {
            var p = new Dictionary<string, object>();
            p["level"] = level;
            LogEvent("save_me", p);
        }

        public void LogAskRate()
        {
            LogEvent("rate_ask");
        }

        public void LogAskRateLater()
        {
            LogEvent("rate_ask_later");
        }

        public void LogAskRateNow()
        {
            LogEvent("rate_ask_now");
        }

        public void LogAskRateNever()
        {
            LogEvent("rate_ask_never");
        }

        public void LogRateIntent()
        {
            LogEvent("rate_intent");
        }

        /// <summary>
        /// All six ad methods share one layout: tag, session_index from sessionIndex, index from
        /// sessionCount and index_lifetime from lifetimeEventCount. Only the event name differs.
        /// The key "index" carries sessionCount.
        /// </summary>
        public void LogAdBannerShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            var p = new Dictionary<string, object>();
            p["tag"] = tag;
            p["session_index"] = sessionIndex;
            p["index"] = sessionCount;
            p["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_banner_shown", p);
        }

        public void LogAdBannerClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            var p = new Dictionary<string, object>();
            p["tag"] = tag;
            p["session_index"] = sessionIndex;
            p["index"] = sessionCount;
            p["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_banner_clicked", p);
        }

        public void LogAdInterstitialShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            var p = new Dictionary<string, object>();
            p["tag"] = tag;
            p["session_index"] = sessionIndex;
            p["index"] = sessionCount;
            p["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_interstitial_shown", p);
        }

        public void LogAdInterstitialClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            var p = new Dictionary<string, object>();
            p["tag"] = tag;
            p["session_index"] = sessionIndex;
            p["index"] = sessionCount;
            p["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_interstitial_clicked", p);
        }

        public void LogAdRewardedShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            var p = new Dictionary<string, object>();
            p["tag"] = tag;
            p["session_index"] = sessionIndex;
            p["index"] = sessionCount;
            p["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_rewarded_shown", p);
        }

        public void LogAdRewardedClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            var p = new Dictionary<string, object>();
            p["tag"] = tag;
            p["session_index"] = sessionIndex;
            p["index"] = sessionCount;
            p["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_rewarded_clicked", p);
        }

        public void LogShareIntentGame()
        {
            LogEvent("share_intent_game");
        }

        public void LogShareIntentScore()
        {
            LogEvent("share_intent_score");
        }

        public void LogShareIntentSkinUnlocked(string skinid)
        {
            var p = new Dictionary<string, object>();
            p["item_id"] = skinid;
            LogEvent("share_intent_skin", p);
        }

        public void LogGacha(bool new_item)
        {
            var p = new Dictionary<string, object>();
            p["success"] = new_item;
            LogEvent("gacha", p);
        }

        /// <summary>
        /// total starts as the base reward and is multiplied when a bonus is present. For example,
        /// base 50 with multiplier 3 gives currency 50, bonus 3 and total 150. Base 50 with null
        /// gives currency 50, total 50 and no bonus key.
        /// </summary>
        public void LogGift(int indexLifetime, int baseReward, int? multiplierReward)
        {
            int total = baseReward;
            var p = new Dictionary<string, object>();
            p["index_lifetime"] = indexLifetime;
            p["currency"] = baseReward;
            if(multiplierReward != null)
            {
                p["bonus"] = multiplierReward;
                // The cast unwraps the nullable and only runs after the null check above.
                total *= (int)multiplierReward;
            }

            p["total"] = total;
            LogEvent("gift", p);
        }

        public void LogSkinUnlockCurrency(string skinid)
        {
            var d = new Dictionary<string, object>();
            d["item_id"] = skinid;
            LogEvent("skin_unlock_currency", d);
        }

        public void LogGameServicesLogin()
        {
            LogEvent("game_services_login");
        }

        /// <summary>
        /// Purchases are handled per platform instead of through LogEvent, so each subclass decides
        /// how to report them.
        /// </summary>
        public abstract void LogPurchaseEvent(Product product);
        /// <summary>
        /// Every non-abstract event above ends in one of these three overloads; which one depends
        /// on whether the event carries data and a value to sum.
        /// </summary>
        public abstract void LogEvent(string eventName);
        public abstract void LogEvent(string eventName, Dictionary<string, object> data);
        public abstract void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum);
    }

}
