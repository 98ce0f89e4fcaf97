/*
 * Arms achievement tracking: for each configured achievement that the player profile has not
 * recorded and that its offline check does not find complete, it starts listening.
 */
namespace DorreMex.HappySliders
{
    using System.Collections.Generic;
    using DorreMex.Framework.PatternsAndStructures;
    using UnityEngine;

    public class AchievementManager : SingletonMonoBehaviour<AchievementManager>
    {
        #region Attributes
        public List<AchievementData> m_AllAchievements;
        #endregion

        #region Achievements Listening
        public void ListenToAchievements()
        {
            for (int i = 0; i < m_AllAchievements.Count; i++)
            {
                AchievementData data = m_AllAchievements[i];
                // Short-circuit: OfflineCompletionCheck runs only for achievements the profile has
                // not unlocked.
                if(!PlayerProfile.GetInstance().HasUnlockedAchievement(data.Name) && !data.OfflineCompletionCheck())
                {
                    data.Listen();
                }
            }
        }
        #endregion
    }
}
