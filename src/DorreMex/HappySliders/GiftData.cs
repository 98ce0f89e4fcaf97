/*
 * Gift table with a waiting time and weighted values. RollGift picks one value with probability
 * proportional to its weight.
 */
using UnityEngine;
using System.Collections.Generic;
using DorreMex.Framework.EditorTools;
namespace DorreMex.HappySliders
{
    public class GiftData : ScriptableObjectExtended
    {
        [System.Serializable]
        public class WeightedGift
        {
            public int Weight;
            public int Value;
        }


        public int WaitingTime;
        public List<WeightedGift> WeightedGifts;

        /// <summary>
        /// Example: weights 3 and 1 give a total of 4. Draws 0 to 2 return the first value and a
        /// draw of 3 returns the second.
        /// </summary>
        public int RollGift()
        {
            int totalWeight = 0;
            for (int i = 0; i < WeightedGifts.Count; i++)
            {
                totalWeight += WeightedGifts[i].Weight;
            }

            // Draws 0..totalWeight-1, so each entry gets as many values as its weight: weights 1
            // and 1 give each 1 of 2 draws.
            int random = UnityEngine.Random.Range(0, totalWeight);
            int current = 0;
            for (int i = 0; i < WeightedGifts.Count; i++)
            {
                current += WeightedGifts[i].Weight;
                if (random < current)
                {
                    return WeightedGifts[i].Value;
                }
            }

            // Reached when every weight is 0. Random.Range(0, 0) gives 0, and 0 < 0 never matches.
            throw new System.Exception("Error while delivering gift");
        }
    }
}
