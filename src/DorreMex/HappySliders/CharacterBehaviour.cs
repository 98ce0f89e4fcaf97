using DorreMex.Framework.Math;
using UnityEngine;

namespace DorreMex.HappySliders
{
    /// <summary>
    /// The player's piece: takes a move from its Controls, slides tile by tile to the stop the map
    /// logic gives, collects the tile events it crosses, and ends on the objective or in the water.
    /// </summary>
    public class CharacterBehaviour : MonoBehaviour
    {
        private const string c_AnimSlideBoolName = "Slide";
        private const string c_AnimVictoryTriggerName = "Victory";
        private const string c_AnimDeathTriggerName = "Death";
        private const string c_AnimResetTriggerName = "Reset";

        private static CharacterData s_CharacterData;

        /// <summary>
        /// Tiles per second.
        /// </summary>
        public float m_Speed = 14f;

        private Controls m_Controls;
        private Animator m_Animator;
        private MapBehaviour m_Map;
        private Tile m_LastKnownTile;
        /// <summary>
        /// Stop of the current slide; null while idle.
        /// </summary>
        private Tile m_TargetTile;
        private Controls.Direction m_Direction;
        /// <summary>
        /// Fraction of a tile travelled past m_LastKnownTile.
        /// </summary>
        private float m_Travel;
        /// <summary>
        /// Set on victory or death; no move is taken until Reset.
        /// </summary>
        private bool m_Finished;

        public static void SetCharacter(CharacterData data)
        {
            s_CharacterData = data;
        }

        public static CharacterBehaviour CreateCharacter()
        {
            s_CharacterData.Load("CharacterPrefab");
            GameObject character = Instantiate(s_CharacterData.CharacterPrefab);
            s_CharacterData.Unload("CharacterPrefab");
            return character.GetComponent<CharacterBehaviour>();
        }

        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
            m_Controls = new Controls(this);
        }

        private void OnDestroy()
        {
            m_Controls.Unlisten();
        }

        public Controls GetControls()
        {
            return m_Controls;
        }

        public void LinkToMap(MapBehaviour map)
        {
            m_Map = map;
        }

        public void SetLastKnownTile(Tile tile)
        {
            m_LastKnownTile = tile;
        }

        /// <summary>
        /// Stands the character, visible and idle, on its last known tile.
        /// </summary>
        public void Reset()
        {
            gameObject.SetActive(true);
            m_TargetTile = null;
            m_Travel = 0;
            m_Finished = false;
            transform.position = TileBehaviour.TileToWorldCoordinates(m_LastKnownTile.Position);
            m_Animator.SetBool(c_AnimSlideBoolName, false);
            m_Animator.SetTrigger(c_AnimResetTriggerName);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Starts a slide unless one runs, the level is over or the way is blocked; an accepted move
        /// is reported to the ApplicationController.
        /// </summary>
        public void Move(Controls.Direction direction)
        {
            if (m_TargetTile != null || m_Finished)
            {
                return;
            }
            Tile stop = m_Map.GetLogic().GetNextMoveTile(m_LastKnownTile.Position, direction);
            if (stop == m_LastKnownTile)
            {
                return;
            }
            m_Direction = direction;
            m_TargetTile = stop;
            m_Travel = 0;
            m_Animator.SetBool(c_AnimSlideBoolName, true);
            ApplicationController.Instance.InputReceived();
        }

        public void ManualUpdate(float dt)
        {
            if (m_TargetTile == null)
            {
                return;
            }
            IntVector2 step = Controls.DirectionToVector(m_Direction);
            m_Travel += m_Speed * dt;
            while (m_Travel >= 1 && m_LastKnownTile != m_TargetTile)
            {
                m_Travel -= 1;
                m_LastKnownTile = m_Map.GetLogic().GetTile(m_LastKnownTile.Position + step);
                m_Map.TriggerTileEvents(m_LastKnownTile.Position);
            }
            if (m_LastKnownTile != m_TargetTile)
            {
                transform.position = TileBehaviour.TileToWorldCoordinates(m_LastKnownTile.Position) + TileBehaviour.PlaneToWorldCoordinates(step.normalized * m_Travel);
                return;
            }
            // Arrived: the objective wins, the water kills, any other stop waits for the next move.
            transform.position = TileBehaviour.TileToWorldCoordinates(m_LastKnownTile.Position);
            m_TargetTile = null;
            m_Animator.SetBool(c_AnimSlideBoolName, false);
            if (m_LastKnownTile.IsObjective)
            {
                m_Finished = true;
                m_Animator.SetTrigger(c_AnimVictoryTriggerName);
                ApplicationController controller = ApplicationController.Instance;
                controller.Victory();
                controller.StartCoroutine(controller.VictoryCallback());
            }
            else if (m_LastKnownTile.IsDeath)
            {
                Death();
            }
        }

        /// <summary>
        /// Falls into the water (the slide or the timer); the ApplicationController plays the defeat.
        /// </summary>
        public void Death()
        {
            if (m_Finished)
            {
                return;
            }
            m_Finished = true;
            m_TargetTile = null;
            m_Animator.SetTrigger(c_AnimDeathTriggerName);
            ApplicationController.Instance.Defeat();
        }
    }
}
