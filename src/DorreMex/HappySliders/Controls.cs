/*
 * Turns each swipe from the ControlManager singleton into one of four directions and asks the
 * character to move that way unless that direction is currently forbidden. The constructor
 * subscribes to the swipe event and Unlisten unsubscribes, so an instance stays subscribed, and
 * keeps moving its character, until Unlisten is called. The static helpers map a direction to its
 * grid step or to its opposite.
 */
using DorreMex.Framework.Controls;
using DorreMex.Framework.Math;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.HappySliders
{
    /// <summary>
    /// Hands the ControlManager's swipes to one character, each through its direction's gate.
    /// </summary>
    public class Controls
    {
        /// <summary>
        /// The enum values double as indices into m_Forbidden, so its order and count must match
        /// that array's length of 5; OnSwipe never yields None.
        /// </summary>
        public enum Direction
        {
            None,
            Left,
            Up,
            Right,
            Down
        }

        private readonly CharacterBehaviour m_Character;
        /// <summary>
        /// Indexed by Direction.
        /// </summary>
        private readonly bool[] m_Forbidden = new bool[5];

        public Controls(CharacterBehaviour character)
        {
            m_Character = character;
            Singleton<ControlManager>.Instance.SwipeEvent += OnSwipe;
        }

        public void Unlisten()
        {
            Singleton<ControlManager>.Instance.SwipeEvent -= OnSwipe;
        }

        public void ForbidDirection(Direction direction)
        {
            // A direction cast from an int outside 0..4 throws IndexOutOfRangeException here.
            m_Forbidden[(int)direction] = true;
        }

        public void AllowDirection(Direction direction)
        {
            m_Forbidden[(int)direction] = false;
        }

        public void AllowAllDirections()
        {
            // Sets every gate, including the unused None slot, back to allowed.
            System.Array.Clear(m_Forbidden, 0, m_Forbidden.Length);
        }

        /// <summary>
        /// Screen right and up are the map's +x and +y.
        /// </summary>
        private void OnSwipe(Vector2 swipe)
        {
            // Horizontal wins: any nonzero x picks Right or Left even when y is larger, e.g. (0.1,
            // 5) gives Right; only x == 0 consults y, and a zero swipe gives Down.
            Direction direction = swipe.x > 0 ? Direction.Right : swipe.x < 0 ? Direction.Left : swipe.y > 0 ? Direction.Up : Direction.Down;
            if (!m_Forbidden[(int)direction])
            {
                m_Character.Move(direction);
            }
        }

        public static IntVector2 DirectionToVector(Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                    return IntVector2.left;
                case Direction.Up:
                    return IntVector2.up;
                case Direction.Right:
                    return IntVector2.right;
                case Direction.Down:
                    return IntVector2.down;
            }
            // None, or a value cast outside the enum, yields a zero step.
            return new IntVector2(0, 0);
        }

        public static Direction GetReverseDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                    return Direction.Right;
                case Direction.Up:
                    return Direction.Down;
                case Direction.Right:
                    return Direction.Left;
                case Direction.Down:
                    return Direction.Up;
            }
            // None, or a value outside the enum, maps to None.
            return Direction.None;
        }
    }
}
