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
        /// Picks a value with chance in proportion to its weight.
        /// </summary>
        public int RollGift()
        {
            int totalWeight = 0;
            for (int i = 0; i < WeightedGifts.Count; i++)
            {
                totalWeight += WeightedGifts[i].Weight;
            }

            // Draws 0..totalWeight inclusive, so the first entry gets one more value: weights 1
            // and 1 give the first 2 of 3 draws.
            int random = UnityEngine.Random.Range(0, totalWeight + 1);
            int current = 0;
            for (int i = 0; i < WeightedGifts.Count; i++)
            {
                current += WeightedGifts[i].Weight;
                if (random <= current)
                {
                    return WeightedGifts[i].Value;
                }
            }

            throw new System.Exception("Error while delivering gift");
        }
    }
}
