/*
 * Builds and animates the visual for one map cell and holds static helpers for coordinates,
 * shaders and water. CreateTile instantiates the environment's base tile, adds a prop chosen by
 * tile type, places it at its world position and calls Initialize. Initialize plays the animator's
 * Init state briefly, then switches the animator off until a fall or rise animation needs it.
 * Events queued on a tile, such as coin collection, run once when TriggerTileEvents is called. The
 * static methods push global shader values and water colours, and SetWaterLevel maps game progress
 * to a height within the tile depth.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DorreMex.Framework.Extensions;
using DorreMex.Framework.Math;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.HappySliders
{

    public class TileBehaviour : MonoBehaviour
    {

        public delegate void TileEvent();

        /// <summary>
        /// One world unit per tile on x and z, so tile and world coordinates coincide.
        /// </summary>
        public const float c_TileWidth = 1;
        public const float c_TileHeight = 1;
        /// <summary>
        /// Depth of a tile in world units; sent to shaders in Setup and used as the scale for water
        /// height.
        /// </summary>
        public const float c_TileDepth = 15.4f;
        /// <summary>
        /// Height added to the water level when placing each tile's particle system.
        /// </summary>
        private const float c_ParticleYOffset = 3.442f;

        private const string c_AnimInitTriggerName = "Init";
        private const string c_AnimFallTriggerName = "Fall";
        private const string c_AnimRiseTriggerName = "Rise";
        private const string c_AnimAboveBoolName = "Above";

        private const string c_SurfaceSortingLayerName = "Surface+0.5";

        /// <summary>
        /// Feeds the animator's Above bool and gates the Fall trigger and particles; Death tiles
        /// set it to false.
        /// </summary>
        public bool m_Above;
        public GameObject m_TopSide;
        public GameObject m_FrontSide;
        public GameObject m_AddedObject;
        public ParticleSystem m_Particles;
        private Tile m_Tile;
        private Animator m_Animator;
        /// <summary>
        /// Callbacks that TriggerTileEvents runs and then clears.
        /// </summary>
        private List<TileEvent> m_TileEvents;

        /// <summary>
        /// The first switch adds a prop: a random obstacle whose sprite is rolled small when the
        /// objective is just above, the objective prop, or a coin whose Collect is queued as an
        /// event. Props are parented to the top side, keeping their local coordinates. The second
        /// switch then adjusts Death and Objective tiles before Initialize reads m_Above.
        /// </summary>
        public static TileBehaviour CreateTile(Tile tile)
        {
            EnvironmentData environmentData = ApplicationController.GetEnvironmentData();
            GameObject go = Instantiate(environmentData.BaseTile);
            TileBehaviour tileBehaviour = go.GetComponent<TileBehaviour>();
            tileBehaviour.LinkWithTile(tile);

            GameObject addedObject = null;
            List<TileEvent> events = new List<TileEvent>();

            switch (tile.GetTileType())
            {
                case Tile.TileType.Obstacle:
                    addedObject = Instantiate(environmentData.GetRandomObstacle());
                    addedObject.GetComponentInChildren<SetRandomSprite>().RollSprite(SingletonMonoBehaviour<MapBehaviour>.Instance.TileNeedsSmallObstacle(tile.Position));
                    break;
                case Tile.TileType.Objective:
                    addedObject = Instantiate(environmentData.ObjectiveProp);
                    break;
                case Tile.TileType.Coin:
                    addedObject = Instantiate(ApplicationController.Instance.m_CoinPrefab);
                    events.Add(addedObject.GetComponent<Coin>().Collect);
                    break;
            }

            if (addedObject != null)
            {
                addedObject.transform.SetParent(tileBehaviour.m_TopSide.transform, false);
                tileBehaviour.m_AddedObject = addedObject;
            }

            switch (tile.GetTileType())
            {
                case Tile.TileType.Death:
                    tileBehaviour.m_Above = false;
                    break;
                case Tile.TileType.Objective:
                    tileBehaviour.SetObjectiveSurfaceSprite();
                    break;
            }

            // A tile at (3, 2) is placed at world (3, 0, 2).
            go.transform.position = TileToWorldCoordinates(tile.Position);

            tileBehaviour.Initialize(events);

            return tileBehaviour;
        }

        public void LinkWithTile(Tile tile)
        {
            m_Tile = tile;
        }

        public Tile GetLogic()
        {
            return m_Tile;
        }

        /// <summary>
        /// The Above bool is set before the Init trigger so the initial state matches the tile. The
        /// animator stays on only until two end-of-frame waits pass.
        /// </summary>
        public void Initialize(List<TileEvent> events)
        {
            m_Animator = GetComponent<Animator>();
            m_Animator.SetBool(c_AnimAboveBoolName, m_Above);
            m_Animator.SetTrigger(c_AnimInitTriggerName);
            m_Animator.enabled = true;
            StartCoroutine(DisableAnimator());

            m_TileEvents = events;
        }

        private IEnumerator DisableAnimator()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            m_Animator.enabled = false;
        }

        /// <summary>
        /// Floors each axis, so world (3.7, y, 2.2) maps to tile (3, 2).
        /// </summary>
        public static IntVector2 WorldToTileCoordinates(Vector3 worldCoordinates)
        {
            return new IntVector2(Mathf.FloorToInt(worldCoordinates.x / c_TileWidth), Mathf.FloorToInt(worldCoordinates.z / c_TileHeight));
        }

        public static Vector3 TileToWorldCoordinates(IntVector2 tileCoordinates)
        {
            return new Vector3(c_TileWidth * tileCoordinates.x, 0, c_TileHeight * tileCoordinates.y);
        }

        public static Vector3 PlaneToWorldCoordinates(Vector2 planeCoordinates)
        {
            return new Vector3(c_TileWidth * planeCoordinates.x, 0, c_TileHeight * planeCoordinates.y);
        }

        /// <summary>
        /// Uses a point a quarter tile behind the top side along z.
        /// </summary>
        public Vector3 GetScreenPosition()
        {
            return Camera.main.GetNormalizedScreenPosition(m_TopSide.transform.position - Vector3.forward * c_TileHeight * 0.25f);
        }

        public void SetDefaultSurfaceSprite()
        {
            m_TopSide.GetComponent<SpriteRenderer>().sprite = ApplicationController.GetEnvironmentData().DefaultSurfaceSprite;
        }

        public void SetObjectiveSurfaceSprite()
        {
            SpriteRenderer renderer = m_TopSide.GetComponent<SpriteRenderer>();
            renderer.sprite = ApplicationController.GetEnvironmentData().ObjectiveSurfaceMask;
            renderer.sortingLayerName = c_SurfaceSortingLayerName;
        }

        public void EnableParticles()
        {
            m_Particles.gameObject.SetActive(true);
        }

        public void DisableParticles()
        {
            m_Particles.gameObject.SetActive(false);
        }

        public void SetParticleSystemPosition(float waterY)
        {
            Vector3 pos = m_Particles.transform.localPosition;
            pos.y = waterY + c_ParticleYOffset;
            m_Particles.transform.localPosition = pos;
        }

        /// <summary>
        /// Re-enables the animator before waiting; tiles with m_Above false get no Fall trigger.
        /// </summary>
        public IEnumerator StartFallingAnimation(float delay)
        {
            // Enable to animator
            m_Animator.enabled = true;
            yield return new WaitForSeconds(delay);

            if (m_Above && m_Animator != null)
            {
                m_Animator.SetTrigger(c_AnimFallTriggerName);
            }
        }

        public IEnumerator StartRisingAnimation(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (m_Animator != null)
            {
                m_Animator.SetTrigger(c_AnimRiseTriggerName);
                SetDefaultSurfaceSprite();
            }
        }

        /// <summary>
        /// Removes the prop, if any.
        /// </summary>
        public void TileFallCallback()
        {
            if(m_AddedObject != null)
            {
                Destroy(m_AddedObject);
            }
        }

        public void AddTileEvent(TileEvent e)
        {
            m_TileEvents.Add(e);
        }

        /// <summary>
        /// Runs the events in order, then swaps in an empty list, so each queued event fires at
        /// most once.
        /// </summary>
        public void TriggerTileEvents()
        {
            for(int i = 0 ; i < m_TileEvents.Count; i++)
            {
                m_TileEvents[i]();
            }

            // clear the events
            m_TileEvents = new List<TileEvent>();
        }



        /// <summary>
        /// Sets global shader values for tile depth and for the below-water gradient height and
        /// darken factor.
        /// </summary>
        public static void Setup()
        {
            Shader.SetGlobalFloat(GameRendering.c_TileDepthShaderID, c_TileDepth);
            Shader.SetGlobalFloat(GameRendering.c_WaterBelowGradientHeightShaderID, 2);
            Shader.SetGlobalFloat(GameRendering.c_WaterBelowDarkenFactorShaderID, .5f);
        }
        
        /// <summary>
        /// Scales the surface material's reflection texture uniformly; MapBehaviour passes Height /
        /// 8.
        /// </summary>
        public static void SetReflectionTiling(float factor)
        {
            ApplicationController.GetEnvironmentData().SurfaceMaterial.SetTextureScale("_ReflectionTex", Vector2.one * factor);
        }

        public static void SetReflectionOffset(Vector2 offset)
        {
            ApplicationController.GetEnvironmentData().SurfaceMaterial.SetTextureOffset("_ReflectionTex", offset);
        }



        /// <summary>
        /// Gradient set as next by the last ChangeWaterColor call, reused as current on the
        /// following call.
        /// </summary>
        private static WaterGradient s_NextGradientColor;
        /// <summary>
        /// Unless first is set or nothing was chosen yet, the previous next gradient becomes
        /// current, so the colours continue from what was prepared as next. A new random gradient
        /// is then set as next.
        /// </summary>
        public static void ChangeWaterColor(bool first)
        {
            if(s_NextGradientColor == null || first)
            {
                // Grab random gradients
                s_NextGradientColor = ApplicationController.GetEnvironmentData().GetFirstGradient();
            }

            // Set current
            SetWaterColor(s_NextGradientColor, true);

            // Grab next random gradient
            s_NextGradientColor = ApplicationController.GetEnvironmentData().GetRandomGradient();

            // Set next
            SetWaterColor(s_NextGradientColor, false);
        }

        /// <summary>
        /// When current is true, writes WaterMaterial and the global tint; otherwise writes
        /// NextWaterMaterial and the next tint. Both take the gradient's start and end colours as
        /// top and bottom.
        /// </summary>
        public static void SetWaterColor(WaterGradient gradient, bool current)
        {
                Material mat;
                if(current)
                {
                    mat = ApplicationController.GetEnvironmentData().WaterMaterial;
                    Shader.SetGlobalColor(GameRendering.c_WaterTintShaderID, gradient.GetAverageColor());
                }
                else
                {
                    mat = ApplicationController.GetEnvironmentData().NextWaterMaterial;
                    Shader.SetGlobalColor(GameRendering.c_NextWaterTintShaderID, gradient.GetAverageColor());
                }
                mat.SetColor(GameRendering.c_WaterTopShaderID, gradient.StartColor);
                mat.SetColor(GameRendering.c_WaterBottomShaderID, gradient.EndColor);
        }

        private const float c_MinWaterLevel = 0.15f;
        private const float c_MaxWaterLevel = 0.9f;
        /// <summary>
        /// Maps progress linearly onto 0.15 to 0.9 of c_TileDepth, without clamping: 0 gives 2.31
        /// and 1 gives 13.86. The value goes to the global water-level shader property and is
        /// returned for particle placement.
        /// </summary>
        public static float SetWaterLevel(float progress)
        {
            // Normalize and get real position in depth
            float waterY = (progress * (c_MaxWaterLevel - c_MinWaterLevel) + c_MinWaterLevel) * c_TileDepth;
            Shader.SetGlobalFloat(GameRendering.c_WaterLevelShaderID, waterY);

            return waterY;
        }
    

    }
}
