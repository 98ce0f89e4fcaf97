/*
 * Holds the logical state of one map cell: its type, 1-based position, borders and main-path flag,
 * plus the TileBehaviour created for it. The Is* properties group the types for game rules.
 * InstantiateVisual hands the cell to TileBehaviour.CreateTile and parents the result under the
 * map's tile container.
 */
using System.Collections.Generic;

using UnityEngine;

using DorreMex.Framework.Math;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.HappySliders
{

    public class Tile
    {
        /// <summary>
        /// Sides on which a tile can carry a border.
        /// </summary>
        public enum BorderType
        {
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
        }

        public enum TileType
        {
            Void = 0,
            Coin = 1,
            Obstacle = 2,
            Start = 3,
            Objective = 4,
            Death = 5,
        }

        private TileType m_Type;
        /// <summary>
        /// Borders in the order added; duplicates are not filtered.
        /// </summary>
        private List<BorderType> m_BorderTypes;
        private IntVector2 m_Position;
        private bool m_IsMainPathTile;

        private TileBehaviour m_Behaviour;

        public Tile(TileType type, IntVector2 position)
        {
            m_Type = type;
            m_Position = position;
            m_IsMainPathTile = false;
            m_BorderTypes = new List<BorderType>();
        }

        public IntVector2 Position
        {
            get
            {
                return m_Position;
            }
        }

        public bool IsMainPathTile
        {
            get
            {
                return m_IsMainPathTile;
            }
            set
            {
                m_IsMainPathTile = value;
            }
        }

        /// <summary>
        /// Coin cells count as void, as do plain Void cells.
        /// </summary>
        public bool IsVoid
        {
            get
            {
                return m_Type == TileType.Void || m_Type == TileType.Coin;
            }
        }

        /// <summary>
        /// Only Obstacle and Death are non-empty, so Start, Objective, Coin and Void all count as
        /// empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return m_Type != TileType.Obstacle && m_Type != TileType.Death;
            }
        }

        public bool IsDeath
        {
            get
            {
                return m_Type == TileType.Death;
            }
        }

        public bool IsObjective
        {
            get
            {
                return m_Type == TileType.Objective;
            }
        }

        public bool IsObstacle
        {
            get
            {
                return m_Type == TileType.Obstacle;
            }
        }

        public bool IsStart
        {
            get
            {
                return m_Type == TileType.Start;
            }
        }

        public bool HasCoin
        {
            get
            {
                return m_Type == TileType.Coin;
            }
        }

        public TileType GetTileType()
        {
            return m_Type;
        }

        public void SetTileType(TileType type)
        {
            m_Type = type;
        }

        public void AddBorder(BorderType type)
        {
            m_BorderTypes.Add(type);
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller affect this tile.
        /// </summary>
        public List<BorderType> GetBorders()
        {
            return m_BorderTypes;
        }

        public bool HasBorders
        {
            get
            {
                return m_BorderTypes.Count > 0;
            }
        }

        /// <summary>
        /// MapBehaviour combines this with the behaviour's m_Above flag to choose which tiles show
        /// particles.
        /// </summary>
        public bool HasBottomBorder
        {
            get
            {
                return m_BorderTypes.Contains(BorderType.Bottom);
            }
        }

        /// <summary>
        /// Keeps the created behaviour in m_Behaviour; calling again replaces that reference.
        /// </summary>
        public TileBehaviour InstantiateVisual(MapBehaviour map)
        {
            m_Behaviour = TileBehaviour.CreateTile(this);
            m_Behaviour.transform.SetParent(map.GetTilesTransform());
            return m_Behaviour;
        }

    }
}
