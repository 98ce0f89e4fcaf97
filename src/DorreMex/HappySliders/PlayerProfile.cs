/*
 * Holds persistent player settings and progress: tutorial, best score, sound, characters,
 * achievements, soft currency and gift timing. Each value is a stored field created in Initialize
 * with a key, a default and a Replace merge method. The static constructor runs Initialize on the
 * shared instance, so the fields are built before the profile is used. Most setters save at once;
 * the exceptions are SetCurrentCharacter, which needs SaveCurrentCharacter, and AddCurrency with
 * save false, which needs SaveCurrencyStatus. Currency changes are pushed to registered
 * ICurrencyListener objects.
 */
namespace DorreMex.HappySliders
{
    using DorreMex.Framework.Save;
    using DorreMex.Framework.Analytics;
    using DorreMex.Framework.Extensions;
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public class PlayerProfile : BasePlayerProfile
    {
        /// <summary>
        /// Methods to implement if you want to listen to the values of SoftCurrency
        /// </summary>
        public interface ICurrencyListener
        {
            /// <summary>
            /// The value is the new balance when position is null, and the change amount when a
            /// position is given; see WarnListeners.
            /// </summary>
            void OnSoftCurrencyChanged(int value, Vector3? position);
        }

        #region Constructor & Static initialization
        /// <summary>
        /// C# runs a static constructor once, before the first use of any static member such as
        /// GetInstance, so the fields are created before outside callers read the profile.
        /// </summary>
        static PlayerProfile()
        {
            GetInstance().Initialize();
        }
        #endregion

        #region Accessors
        public static PlayerProfile GetInstance()
        {
            // The shared Instance is cast to PlayerProfile; if it holds another BasePlayerProfile
            // subtype, the cast throws InvalidCastException.
            return (PlayerProfile)Instance;
        }
        #endregion

        #region Types - attributes

        // Tutorial states
        private BoolPlayerPrefsField m_TutorialDone;


        // Best score
        private IntPlayerPrefsField m_BestScore;

        // Sound preferences
        private BoolPlayerPrefsField m_SoundEnabled;

        // Unlocked characters
        private PlayerPrefsField< List< string > > m_Characters;

        // Bought characters
        private PlayerPrefsField< List< string > > m_BoughtCharacters;

        // Characters that should appear "New"
        private PlayerPrefsField< List< string > > m_NewCharacters;

        // Current character
        private StringPlayerPrefsField m_CurrentCharacter;

        // Achievements
        private PlayerPrefsField< List< string > > m_Achievements;

        // Soft currency
        private IntPlayerPrefsField m_SoftCurrency;
        private IntPlayerPrefsField m_CurrencyLifetime;
        /// <summary>
        /// Kept only in memory; listeners must register again after each launch.
        /// </summary>
        private List<ICurrencyListener> m_CurrencyListeners = new List<ICurrencyListener>();

        //Gifts
        private IntPlayerPrefsField m_LastGiftIndex;
        /// <summary>
        /// UTC timestamp of the last opened gift, written together with the index.
        /// </summary>
        private IntPlayerPrefsField m_LastGiftTimeStamp;

        // Conversions
        private BoolPlayerPrefsField m_ConversionDone;
        #endregion

        #region Interactions
        // Tutorial states
        public bool TutorialDone
        {
            get
            {
                return m_TutorialDone.GetValue();
            }
        }

        public void TutorialCleared()
        {
            m_TutorialDone.SetValue(true);
            m_TutorialDone.Save();
        }

        // Best score
        public int BestScore
        {
            get
            {
                return m_BestScore.GetValue();
            }
        }

        /// <summary>
        /// Keeps only a new record: equal or lower scores are neither stored nor saved.
        /// </summary>
        public void SetAndSaveBestScore(int score)
        {
            if (score > BestScore)
            {
                m_BestScore.SetValue(score);
                m_BestScore.Save();
            }
        }

        // Sound preferences
        public bool SoundEnabled
        {
            get
            {
                return m_SoundEnabled.GetValue();
            }
        }

        public void SetAndSaveSoundPreferences(bool value)
        {
            m_SoundEnabled.SetValue(value);
            m_SoundEnabled.Save();
        }



        // Characters
        public bool HasUnlockedCharacter(string characterName)
        {
            return m_Characters.GetValue().Contains(characterName);
        }

        public int UnlockedCharacterCount
        {
            get
            {
                return m_Characters.GetValue().Count;
            }
        }

        /// <summary>
        /// A duplicate unlock logs a warning and returns before anything changes, so it neither
        /// buys nor marks the character new again. Otherwise the character is bought first when it
        /// came from the store, flagged new, then added to the unlocked list. Each list is saved on
        /// its own.
        /// </summary>
        public void UnlockCharacter(string characterName, bool fromStore)
        {
            List<string> characters = m_Characters.GetValue();
            if (characters.Contains(characterName))
            {
                Debug.LogWarning("Unlocking an already unlocked character ?");
                return;
            }

            if (fromStore)
            {
                BuyCharacter(characterName);
            }

            AddNewCharacter(characterName);

            characters.Add(characterName);
            m_Characters.SetValue(characters);
            m_Characters.Save();
        }

        public bool HasBoughtCharacter(string characterName)
        {
            return m_BoughtCharacters.GetValue().Contains(characterName);
        }

        /// <summary>
        /// A duplicate purchase only warns, so the bought list never holds a name twice.
        /// </summary>
        public void BuyCharacter(string characterName)
        {
            List<string> boughtCharacters = m_BoughtCharacters.GetValue();
            if (boughtCharacters.Contains(characterName))
            {
                Debug.LogWarning("Unlocking an already unlocked character ?");
                return;
            }

            boughtCharacters.Add(characterName);
            m_BoughtCharacters.SetValue(boughtCharacters);
            m_BoughtCharacters.Save();
        }

        public bool IsNewCharacter(string characterName)
        {
            return m_NewCharacters.GetValue().Contains(characterName);
        }

        /// <summary>
        /// True while any character flagged new by UnlockCharacter has not yet been selected, since
        /// selection clears the flag.
        /// </summary>
        public bool HasNewCharacters()
        {
            return m_NewCharacters.GetValue().Count > 0;
        }

        private void AddNewCharacter(string characterName)
        {
            List<string> newCharacters = m_NewCharacters.GetValue();
            if (newCharacters.Contains(characterName))
            {
                Debug.LogWarning("Setting an already set character as new ?");
                return;
            }

            newCharacters.Add(characterName);
            m_NewCharacters.SetValue(newCharacters);
            m_NewCharacters.Save();
        }

        /// <summary>
        /// Does nothing, and saves nothing, when the name is not flagged new.
        /// </summary>
        private void RemoveNewCharacter(string characterName)
        {
            List<string> newCharacters = m_NewCharacters.GetValue();
            if (newCharacters.Contains(characterName))
            {
                newCharacters.Remove(characterName);
                m_NewCharacters.SetValue(newCharacters);
                m_NewCharacters.Save();
            }
        }

        public string CurrentCharacter
        {
            get
            {
                return m_CurrentCharacter.GetValue();
            }
        }

        /// <summary>
        /// The new flag is cleared and saved here, but the selection itself stays in memory until
        /// SaveCurrentCharacter is called.
        /// </summary>
        public void SetCurrentCharacter(string characterName)
        {
            RemoveNewCharacter(characterName);
            m_CurrentCharacter.SetValue(characterName);
        }

        public void SaveCurrentCharacter()
        {
            m_CurrentCharacter.Save();
        }

        // Achievements
        public bool HasUnlockedAchievement(string achievementName)
        {
            return m_Achievements.GetValue().Contains(achievementName);
        }

        /// <summary>
        /// Analytics logs an achievement only on its first unlock, before it is stored.
        /// </summary>
        public void UnlockAchievement(string achievementName)
        {
            List<string> achievements = m_Achievements.GetValue();
            if (achievements.Contains(achievementName))
            {
                Debug.LogWarning("Unlocking an already unlocked achievement ?");
                return;
            }
            Analytics.LogUnlockedAchievementEvent(achievementName);
            achievements.Add(achievementName);
            m_Achievements.SetValue(achievements);
            m_Achievements.Save();
        }

        /// <summary>
        /// List.Add allows duplicates, so a listener added twice is notified twice, and Remove
        /// drops only one registration per call.
        /// </summary>
        public void AddCurrencyListener(ICurrencyListener listener)
        {
            m_CurrencyListeners.Add(listener);
        }

        public void RemoveCurrencyListener(ICurrencyListener listener)
        {
            m_CurrencyListeners.Remove(listener);
        }

        /// <summary>
        /// With no position, listeners get the full balance; with one, they get the change.
        /// Example: with a balance of 100, AddCurrency(25, true, pos) sends 25 with pos, while
        /// AddCurrency(25) sends 125 with null.
        /// </summary>
        private void WarnListeners(int diff, Vector3? position)
        {
            for (int i = 0; i < m_CurrencyListeners.Count; i++)
            {
                if(position == null)
                {
                    m_CurrencyListeners[i].OnSoftCurrencyChanged(SoftCurrency, position);
                }
                else
                    m_CurrencyListeners[i].OnSoftCurrencyChanged(diff, position);
            }
        }

        // Soft Currency
        public int SoftCurrency
        {
            get
            {
                return m_SoftCurrency.GetValue();
            }
        }

        public void AddCurrency(int value)
        {
            AddCurrency(value, true);
        }

        public void AddCurrency(int value, bool save)
        {
            AddCurrency(value, save, null);
        }

        /// <summary>
        /// Negative amounts are refused with an error and no change; zero is accepted and still
        /// notifies listeners.
        /// </summary>
        public void AddCurrency(int value, bool save, Vector3? position)
        {
            if (value >= 0)
            {
                m_SoftCurrency.AlterValue(value);
                // Lifetime rises with every addition and SpendCurrency never lowers it, so it
                // counts all currency added here.
                AddCurrencyLifeTime(value, save);
                if(save)
                {
                    m_SoftCurrency.Save();
                }
                // Listeners run after the balance changes, whether or not it was saved.
                WarnListeners(value, position);
            }
            else
            {
                Debug.LogError("Impossible to add currency with negative amount");
            }
        }

        /// <summary>
        /// Spending always saves. An amount above the balance logs an error and changes nothing.
        /// Listeners are called with a null position, so they receive the new balance rather than
        /// the amount spent.
        /// </summary>
        public void SpendCurrency(int value)
        {
            if (value >= 0)
            {
                if (HasEnoughCurrency(value))
                {
                    m_SoftCurrency.AlterValue(-value);
                    m_SoftCurrency.Save();
                    WarnListeners(value, null);
                }
                else
                {
                    Debug.LogError("Not enough currency");
                }
            }
            else
            {
                Debug.LogError("Impossible to remove currency with negative amount");
            }
        }

        public bool HasEnoughCurrency(int value)
        {
            return m_SoftCurrency.GetValue() >= value;
        }

        /// <summary>
        /// Writes the balance and lifetime together, for callers that added currency with save set
        /// to false.
        /// </summary>
        public void SaveCurrencyStatus()
        {
            m_SoftCurrency.Save();
            m_CurrencyLifetime.Save();
        }


        public int CurrencyLifetime
        {
            get
            {
                return m_CurrencyLifetime.GetValue();
            }
        }

        /// <summary>
        /// Follows AddCurrency's save flag, so an unsaved addition leaves lifetime unsaved too.
        /// </summary>
        private void AddCurrencyLifeTime(int count, bool save)
        {
            m_CurrencyLifetime.AlterValue(count);
            if (save)
            {
                m_CurrencyLifetime.Save();
            }
        }

        //last Gift ensuring cheaters remain sad
        public int LastGiftIndex
        {
            get
            {
                return m_LastGiftIndex.GetValue();
            }
        }
        public int LastGiftTimeStamp
        {
            get
            {
                return m_LastGiftTimeStamp.GetValue();
            }
        }
        /// <summary>
        /// Index and timestamp are set together, and the timestamp is always the current UTC time,
        /// not a caller value; GiftManager passes the old index plus one.
        /// </summary>
        public void SetAndSaveLastGiftReceived(int index)
        {
            m_LastGiftIndex.SetValue(index);
            m_LastGiftTimeStamp.SetValue(DateTime.UtcNow.ToTimestamp());
            m_LastGiftIndex.Save();
            m_LastGiftTimeStamp.Save();
        }

        /// <summary>
        /// base.Initialize runs first; then each field is built from its stored key with its
        /// default.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_ConversionDone = new BoolPlayerPrefsField("PlayerProfileConversion", false, PlayerPrefsField<bool>.MergeMethod.Replace);

            // The first run sets and saves the flag; later runs find it true and skip this block.
            if (!m_ConversionDone.GetValue())
            {
                m_ConversionDone.SetValue(true);
                m_ConversionDone.Save();
            }

            m_BestScore = new IntPlayerPrefsField("BestScore", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_TutorialDone = new BoolPlayerPrefsField("TutorialDone", false, PlayerPrefsField<bool>.MergeMethod.Replace);
            m_ShouldAskToRate = new BoolPlayerPrefsField("ShouldAskToRate", true, PlayerPrefsField<bool>.MergeMethod.Replace);
            m_SoundEnabled = new BoolPlayerPrefsField("SoundEnabled", true, PlayerPrefsField<bool>.MergeMethod.Replace);
            // The starting character is both the only default unlocked one and the default current
            // one, so a new profile starts with its current character already unlocked.
            m_Characters = new PlayerPrefsField< List < string > >("CharactersUnlocked", new List<string >() { "Penguin" }, PlayerPrefsField<List<string>>.MergeMethod.Replace);
            m_CurrentCharacter = new StringPlayerPrefsField("CurrentCharacter", "Penguin", PlayerPrefsField<string>.MergeMethod.Replace);
            m_BoughtCharacters = new PlayerPrefsField<List<string>>("BoughtCharacters", new List<string>(), PlayerPrefsField<List<string>>.MergeMethod.Replace);
            m_NewCharacters = new PlayerPrefsField<List<string>>("NewCharacters", new List<string>(), PlayerPrefsField<List<string>>.MergeMethod.Replace);
            m_SoftCurrency = new IntPlayerPrefsField("SoftCurrency", 0, PlayerPrefsField<int>.MergeMethod.Replace);
            m_Achievements = new PlayerPrefsField<List<string>>("AchievementsUnlocked", new List<string>(), PlayerPrefsField<List<string>>.MergeMethod.Replace);
            // A default of -1 makes GetNextGift's index + 1 land on the first gift, and a
            // timestamp of 0 makes that first gift ready at once.
            m_LastGiftIndex = new IntPlayerPrefsField("LastGiftIndex", -1, PlayerPrefsField<int>.MergeMethod.Replace);
            m_LastGiftTimeStamp = new IntPlayerPrefsField("LastGiftTimeStamp",  0, PlayerPrefsField<int>.MergeMethod.Replace);    
            m_CurrencyLifetime = new IntPlayerPrefsField("CurrencyLifeTime",  0, PlayerPrefsField<int>.MergeMethod.Replace);
        }
        #endregion
    }
}
