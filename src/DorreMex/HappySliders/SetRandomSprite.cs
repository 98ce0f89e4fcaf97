/*
 * Gives the SpriteRenderer a random sprite, taken from the small list only when a small obstacle
 * is needed, and otherwise from the small and big lists together.
 */
using DorreMex.Framework.Math;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.HappySliders
{
    public class SetRandomSprite : MonoBehaviour
    {
        public List<Sprite> m_SmallSpriteList;
        public List<Sprite> m_BigSpriteList;

        public void RollSprite(bool needsSmallObstacle)
        {
            int totalSpriteCount = m_SmallSpriteList.Count;
            if (!needsSmallObstacle)
            {
                totalSpriteCount += m_BigSpriteList.Count;
            }
            // The two lists are indexed as one run: with 3 small and 2 big sprites, indices 0-2
            // pick small sprites, and 3 and 4 pick big sprites 0 and 1.
            int randomIndex = LehmerRandom.GlobalInstance.Range(0, totalSpriteCount);
            Sprite result;
            if (randomIndex < m_SmallSpriteList.Count)
            {
                result = m_SmallSpriteList[randomIndex];
            }
            else
            {
                result = m_BigSpriteList[randomIndex - m_SmallSpriteList.Count];
            }
            GetComponent<SpriteRenderer>().sprite = result;
        }
    }
}
