/*
 * Pair of water colors, with their midpoint as the average color.
 */
using System;
using UnityEngine;

namespace DorreMex.HappySliders
{
    [Serializable]
    public class WaterGradient
    {
        public Color StartColor;
        public Color EndColor;

        public Color GetAverageColor()
        {
            return Color.Lerp(StartColor, EndColor, 0.5f);
        }
    }
}
