/*
 * Difficulty table indexed by level, clamped so that levels past the end reuse the last entry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorreMex.HappySliders
{
    [System.Serializable]
    public class DifficultyLevel
    {
        public int Level;
        public int Width;
        public int Height;
        public int FakeCount;
        public int MinMove;
        public int MaxMove;
        public float CoinProbability;
        public int CoinMaxCount;
        public float Time;
    }

    public class DifficultySettings : ScriptableObject
    {
        public List<DifficultyLevel> Levels;

        public DifficultyLevel GetDifficulty(int level)
        {
            // Example: with 5 entries, level 8 uses index 4 and level -1 uses index 0. The list
            // needs at least one entry.
            return Levels[Mathf.Clamp(level, 0, Levels.Count-1)];
        }
    }
}
