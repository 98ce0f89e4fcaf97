/*
 * Environment asset loaded from the Resources root as name plus "Environment". It holds the map
 * prefab, tiles, obstacles, materials and water gradients, and picks obstacles and gradients with
 * the shared LehmerRandom.
 */
using System.Collections.Generic;
using UnityEngine;
using DorreMex.Framework.EditorTools;
namespace DorreMex.HappySliders
{
    public class EnvironmentData : ScriptableObjectExtended
    {
        /// <summary>
        /// Static, so every environment shares the last gradient index used.
        /// </summary>
        private static int lastGradientIndex = -1;

        public new const string c_ObjectResourcePath = "";
        public new const string c_ObjectFullPath = "Assets/Graphics/Environment/Resources/";

        [Header("Main Object")]
        public GameObject Map;

        [Header("Tiles")]
        public GameObject BaseTile;
        public GameObject ObjectiveProp;
        public GameObject UITile;       
        public List<GameObject> Obstacles;
        public List<WaterGradient> Gradients;

        [Header("Materials")]
        public Material SurfaceMaterial;
        public Material WaterMaterial;
        public Material NextWaterMaterial;

        [Header("Sprites")]
        public Sprite DefaultSurfaceSprite;
        public Sprite ObjectiveSurfaceMask;

        public static EnvironmentData GetEnvironmentData(string name)
        {
            // Example: the name "Snow" loads "SnowEnvironment".
            return (EnvironmentData)Resources.Load(c_ObjectResourcePath + name + "Environment");
        }

        public GameObject GetRandomObstacle()
        {
            return Obstacles[Framework.Math.LehmerRandom.GlobalInstance.Range(0, Obstacles.Count)];
        }
        public WaterGradient GetFirstGradient()
        {
            // Setting the index to 0 means the next GetRandomGradient avoids the first gradient.
            lastGradientIndex = 0;
            return Gradients[0];
        }

        public WaterGradient GetRandomGradient()
        {

            int randomIndex;
            // Rerolls until the index differs from the previous one. With a single gradient the
            // condition is false, so it returns index 0.
            do
            {
                randomIndex = Framework.Math.LehmerRandom.GlobalInstance.Range(0, Gradients.Count);
            }
            while (randomIndex == lastGradientIndex && Gradients.Count > 1);
            lastGradientIndex = randomIndex;
            return Gradients[randomIndex];
        }
    }
}
