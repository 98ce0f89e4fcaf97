/*
 * Achievement asset that watches one objective and grants one reward. For a level objective,
 * Listen subscribes GameCompletedCallback to the controller's GameCompletedEvent, and Unlisten
 * removes it, so the two must be called in pairs. A callback with a high enough level unsubscribes
 * and hands out the reward in game. OfflineCompletionCheck compares the saved best score instead
 * and grants the reward silently. GiveReward records the achievement, loads RewardObject only for
 * as long as the reward needs it, then unloads it.
 */
using DorreMex.Framework.EditorTools;
using UnityEngine;

namespace DorreMex.HappySliders
{
    public class AchievementData : ScriptableObjectExtended
    {
        public enum ObjectiveType
        {
            ReachLevel,
        }

        public enum RewardType
        {
            Character,
        }

        public ObjectiveType Objective;
        public RewardType Reward;
        public int ObjectiveValue;

        [System.NonSerialized]
        public ScriptableObjectExtended RewardObject;

        [SerializeField]
        [LoadOnDemand("RewardObject")]
        private string m_RewardObjectGuid;

        public void Listen()
        {
            switch (Objective)
            {
                case ObjectiveType.ReachLevel:
                    ApplicationController.Instance.GameCompletedEvent += GameCompletedCallback;
                    break;
                default:
                    break;
            }
        }

        public void Unlisten()
        {
            switch (Objective)
            {
                case ObjectiveType.ReachLevel:
                    ApplicationController.Instance.GameCompletedEvent -= GameCompletedCallback;
                    break;
                default:
                    break;
            }
        }

        public void GiveReward(bool offline)
        {
            // The achievement is recorded under this asset's Name before the reward branch, so it
            // is recorded even when Reward matches no case.
            PlayerProfile.GetInstance().UnlockAchievement(Name);
            switch (Reward)
            {
                case RewardType.Character:
                    Load("RewardObject");
                    // Offline grants unlock the character without UI. Online grants go through the
                    // controller, which unlocks the character and queues an achievement screen for
                    // ObjectiveValue when it is above 0.
                    if (offline)
                    {
                        PlayerProfile.GetInstance().UnlockCharacter(RewardObject.Name, false);
                    }
                    else
                    {
                        // The cast requires the reward asset to be a CharacterData whenever Reward
                        // is Character.
                        ApplicationController.Instance.CharacterRewardInterruption((CharacterData)RewardObject, ObjectiveValue);
                    }
                    Unload("RewardObject");
                    break;
                default:
                    break;
            }
        }

        public void AchievementCompleted()
        {
            // Unsubscribes first, so a completed achievement cannot fire again on later games.
            Unlisten();
            GiveReward(false);
        }

        public bool OfflineCompletionCheck()
        {
            bool completed = false;
            switch (Objective)
            {
                case ObjectiveType.ReachLevel:
                    // Example: with ObjectiveValue 10, a BestScore of 10 completes the objective
                    // and a BestScore of 9 does not.
                    completed = PlayerProfile.GetInstance().BestScore >= ObjectiveValue;
                    break;
                default:
                    break;
            }
            if (completed)
            {
                GiveReward(true);
            }
            return completed;
        }

        /// <summary>
        /// Returns true only when completed, which marks the game completion as interrupted.
        /// Example: with ObjectiveValue 10, levelReached 12 completes and returns true, while 9
        /// returns false.
        /// </summary>
        private bool GameCompletedCallback(int levelReached)
        {
            if (levelReached >= ObjectiveValue)
            {
                AchievementCompleted();
                return true;
            }
            return false;
        }
    }
}
