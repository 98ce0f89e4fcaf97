/*
 * Builds and drives the playfield of a grid game. Generate asks the logical Map for a new layout,
 * either procedural from the public settings or a numbered tutorial; InstantiateVisual then
 * creates one TileBehaviour per cell under a child "Tiles" object. The Map uses 1-based cell
 * positions while m_Tiles is a 0-based row-major array, so lookups subtract one on each axis. The
 * random-generator state saved after logic generation lets ResetVisual rebuild the same visuals.
 * The remaining methods fan out water level, particles, tile events and the end-of-game fall and
 * score animations across the stored tiles.
 */
using System.Collections.Generic;

using UnityEngine;

using DorreMex.Framework.Extensions;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Math;

namespace DorreMex.HappySliders
{
    public class MapBehaviour : SingletonMonoBehaviour<MapBehaviour>
    {

        /// <summary>
        /// Attempt budget passed to Map.TryGeneration for procedural levels.
        /// </summary>
        private const int c_MaxGenerationTries = 50;
        /// <summary>
        /// Height that gives a reflection tiling of 1; a map of height 12 gets 12 / 8 = 1.5.
        /// </summary>
        private const int c_ReferenceHeight = 8;

        /// <summary>
        /// Procedural settings read by Generate; the parameterised overloads overwrite them before
        /// generating.
        /// </summary>
        public int Width;
        public int Height;
        public int MinMove;
        public int MaxMove;
        public int FakeCount;
        public float CoinProbability;
        public int CoinMaxCount;

        /// <summary>
        /// Created on the first Generate and reused afterwards, with its dimensions reset each
        /// time.
        /// </summary>
        protected Map m_Map;
        private Transform m_TilesTransform;
        /// <summary>
        /// One behaviour per cell, indexed y * Width + x with 0-based x and y; rebuilt by every
        /// InstantiateVisual.
        /// </summary>
        private TileBehaviour[] m_Tiles;

        /// <summary>
        /// Value of LehmerRandom.GlobalInstance.Current taken right after the map logic is
        /// generated and before tiles are instantiated.
        /// </summary>
        private uint m_CurrentRNGBeforeVisual;

        public Map GetLogic()
        {
            return m_Map;
        }

        public Transform GetTilesTransform()
        {
            return m_TilesTransform;
        }

        /// <summary>
        /// Creates the "Tiles" container on the "Game" layer at the map's origin. All tile visuals
        /// are parented to it, so clearing its children removes the whole visual grid.
        /// </summary>
        public virtual void Awake()
        {
            GameObject tiles = new GameObject()
            {
                name = "Tiles",
                layer = LayerMask.NameToLayer("Game"),
            };
            tiles.transform.SetParent(transform);
            tiles.transform.localPosition = Vector3.zero;
            m_TilesTransform = tiles.transform;

            // Setup
            TileBehaviour.Setup();
        }

        /// <summary>
        /// A negative tutorialLevel, the default, selects procedural generation; zero or more
        /// builds that tutorial layout. Old visuals are cleared before the logic is regenerated.
        /// </summary>
        public virtual void Generate(bool isFirstGeneration, int tutorialLevel = -1)
        {
            // Clear all tiles
            m_TilesTransform.ClearChildren();

            if(m_Map == null)
            {
                m_Map = new Map();
            }
            m_Map.SetDimensions(Width, Height);

            if(tutorialLevel < 0)
            {
                m_Map.TryGeneration(c_MaxGenerationTries, MinMove, MaxMove, FakeCount, isFirstGeneration, CoinProbability, CoinMaxCount);
            }
            else
            {
                m_Map.GenerateTutorialLevel(tutorialLevel);
            }
            
            // Keep the current RNG value to regenerate the same visual
            m_CurrentRNGBeforeVisual = LehmerRandom.GlobalInstance.Current;

            // Instantiate tiles
            InstantiateVisual();

            // Scale reflection
            TileBehaviour.SetReflectionTiling((float)Height / c_ReferenceHeight);

        }

        /// <summary>
        /// Restores the generator to the state saved in Generate before rebuilding, so any draws
        /// that tile creation makes from LehmerRandom.GlobalInstance repeat for the current map.
        /// </summary>
        public void ResetVisual()
        {
            m_TilesTransform.ClearChildren();

            // Set current before seed to generate the same visual
            LehmerRandom.GlobalInstance.SetCurrent(m_CurrentRNGBeforeVisual);

            // Instantiate tiles
            InstantiateVisual();
        }

        /// <summary>
        /// Map cell (i + 1, j + 1) becomes m_Tiles[j * Width + i]; with Width 5, cell (3, 2) lands
        /// at index 1 * 5 + 2 = 7.
        /// </summary>
        public void InstantiateVisual()
        {
            // Create behaviours linked to each tile
            m_Tiles = new TileBehaviour[Width * Height];
            for (int i = 0; i < Width; ++i)
            {
                for (int j = 0; j < Height; ++j)
                {
                    m_Tiles[j * Width + i] = m_Map.GetTile(i + 1, j + 1).InstantiateVisual(this);
                }
            }
        }

        /// <summary>
        /// Overwrites all public settings, then runs procedural generation with them.
        /// </summary>
        public void Generate(int width, int height, int minMove, int maxMove, int fakeCount, bool isFirstGeneration, float coinProbability, int coinMaxCount)
        {
            Width = width;
            Height = height;
            MinMove = minMove;
            MaxMove = maxMove;
            FakeCount = fakeCount;
            CoinProbability = coinProbability;
            CoinMaxCount = coinMaxCount;
            Generate(isFirstGeneration);
        }

        /// <summary>
        /// Tutorial maps use a fixed 5 by 8 grid with exactly two moves, no fake count and no
        /// coins, and are always treated as a first generation.
        /// </summary>
        public void GenerateTutorialLevel(int level)
        {
            Width = 5;
            Height = 8;
            MinMove = MaxMove = 2;
            FakeCount = 0;
            CoinProbability = 0;
            CoinMaxCount = 0;
            Generate(true, level);
        }

        /// <summary>
        /// Takes 0-based coordinates, unlike the Map's 1-based positions.
        /// </summary>
        private TileBehaviour GetTile(int x, int y)
        {
            return m_Tiles[y * Width + x];
        }

        /// <summary>
        /// Tiles sit at world x = 1..Width and z = 1..Height, so the midpoint is (Width + 1) / 2;
        /// for Width 5 and Height 8 that gives (3, 0, 4.5).
        /// </summary>
        public Vector3 GetCenterPosition()
        {
            return new Vector3((Width + 1) / 2f, 0, (Height + 1) / 2f);
        }

        public Vector3 GetObjectiveScreenPosition()
        {
            return GetObjectiveTile().GetScreenPosition();
        }

        /// <summary>
        /// Converts progress into a world height through TileBehaviour.SetWaterLevel and moves each
        /// tile's particles relative to it. Before any tiles exist, only the shader value is set.
        /// </summary>
        public void SetWaterPosition(float progress)
        {
            float waterY = TileBehaviour.SetWaterLevel(progress);

            // For each tile move the particle system to correct position
            if(m_Tiles != null)
            {
                for(int i = 0, length = m_Tiles.Length; i < length ; i++)
                {
                    m_Tiles[i].SetParticleSystemPosition(waterY);
                }
            }
        }

        /// <summary>
        /// Only tiles still drawn above whose logic tile has a bottom border get particles.
        /// </summary>
        public void EnableRelevantParticles()
        {
            for (int i = 0, length = m_Tiles.Length; i < length; i++)
            {
                TileBehaviour tile = m_Tiles[i];
                if (tile.m_Above && tile.GetLogic().HasBottomBorder)
                {
                    tile.EnableParticles();
                }
            }
        }

        public void DisableAllParticles()
        {
            for (int i = 0, length = m_Tiles.Length; i < length; i++)
            {
                m_Tiles[i].DisableParticles();
            }
        }


        /// <summary>
        /// True for the cell directly below the objective in y; the obstacle there rolls its small
        /// sprite variant.
        /// </summary>
        public bool TileNeedsSmallObstacle(IntVector2 tilePosition)
        {
            return (m_Map.GetObjectiveTile().Position.x == tilePosition.x && m_Map.GetObjectiveTile().Position.y == (tilePosition.y + 1));
        }

        public void StartDeathAnimation()
        {
            DisableAllParticles();

            // Get a random order of tiles (so some random tiles will fall before the objective)
            List<int> tilesIndices = MathTools.GetRandomNonDuplicateInts(0, m_Tiles.Length - 1, m_Tiles.Length);
            // Set the objective tile to the end of the animation
            int objectiveTileIndex = GetObjectiveTileIndex();
            // Remove drops the objective's index from its random place and Add puts it last, so
            // the objective falls at the end.
            tilesIndices.Remove(objectiveTileIndex);
            tilesIndices.Add(objectiveTileIndex);

            // Start tile animation
            float animationTimingFactor = c_EndAnimationLength / tilesIndices.Count;
            // With 40 tiles the spacing is 0.8 / 40 = 0.02 s, so the last tile starts falling at
            // 0.78 s. The coroutines run on ApplicationController.Instance rather than on the
            // tiles.
            for (int i = 0; i < tilesIndices.Count; i++)
            {
                ApplicationController.Instance.StartCoroutine(m_Tiles[tilesIndices[i]].StartFallingAnimation(i * animationTimingFactor));
            }
        }

        /// <summary>
        /// Draws the score as risen tiles. DigitToGrid returns a boolean grid sized to the area
        /// left after padding, and the tile under each true cell rises in shuffled order across
        /// c_EndAnimationLength seconds.
        /// </summary>
        public virtual void ShowGameOver(int level)
        {
            // level is actually equals to the score in this context (inside game)

            int sidePadding = 0;
            // Scores below 10 get one column of padding on each side; larger scores use the full
            // width.
            if(level < 10)
            {
                sidePadding = 1;
            }

            // Leaves the first 3/8 of rows, rounded down, out of the score grid: Height 8 gives 3,
            // so the grid covers rows 3 to 7.
            int topPadding = Mathf.FloorToInt((float)Height * 3 / 8);

            List<TileBehaviour> tiles = new List<TileBehaviour>();

            // Generate grid from score
            bool[,] scoreGrid = DigitToGrid.GetGrid(level, Width - 2 * sidePadding, Height - topPadding);

            for (int i = 0; i < Width - 2 * sidePadding; i++)
            {
                for (int j = 0; j < Height - topPadding; j++)
                {
                    if(scoreGrid[i, j])
                    {
                        tiles.Add(GetTile(i + sidePadding, j + topPadding));
                    }
                }
            }

            // Shuffle tiles
            tiles = MathTools.GetRandomNonDuplicates(tiles, tiles.Count);

            // Start tile animation
            float animationTimingFactor = c_EndAnimationLength / tiles.Count;

            // Set water position to display the score
            SetWaterPosition(0.9f);

            // The water has already been set to 0.9 progress, which with TileBehaviour's constants
            // is (0.9 * 0.75 + 0.15) * 15.4 = 12.705.
            for (int i = 0; i < tiles.Count; i++)
            {
                ApplicationController.Instance.StartCoroutine(tiles[i].StartRisingAnimation(i * animationTimingFactor));
            }
        }

        /// <summary>
        /// Spread of start delays for both end animations; each tile starts before this time.
        /// </summary>
        private const float c_EndAnimationLength = 0.8f;

        /// <summary>
        /// Accepts a 1-based map position; anything outside 1..Width and 1..Height is ignored.
        /// </summary>
        public void TriggerTileEvents(IntVector2 tilePosition)
        {
            // Test if the position is inside the map
            if(tilePosition.x > 0 && tilePosition.y > 0 && tilePosition.x <= Width && tilePosition.y <= Height)
            {
                GetTile(tilePosition.x - 1, tilePosition.y - 1).TriggerTileEvents();
            }
        }

        private TileBehaviour GetObjectiveTile()
        {
            IntVector2 objectiveTilePosition = m_Map.GetObjectiveTile().Position;
            return GetTile(objectiveTilePosition.x - 1, objectiveTilePosition.y - 1);
        }

        /// <summary>
        /// Same row-major index as m_Tiles, derived from the 1-based objective position.
        /// </summary>
        private int GetObjectiveTileIndex()
        {
            IntVector2 objectiveTilePosition = m_Map.GetObjectiveTile().Position;
            return (objectiveTilePosition.y - 1) * Width + (objectiveTilePosition.x - 1);
        }

    }

}
