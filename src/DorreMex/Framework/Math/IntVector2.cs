/*
 * A serializable integer grid vector with four unit directions (y points up), component-wise
 * addition and subtraction, scaling by an int, and value equality whose hash stays consistent with
 * ==.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.Math
{
    [Serializable]
    public struct IntVector2
    {
        public int x;
        public int y;

        public static readonly IntVector2 left = new IntVector2(-1, 0);
        public static readonly IntVector2 up = new IntVector2(0, 1);
        public static readonly IntVector2 right = new IntVector2(1, 0);
        public static readonly IntVector2 down = new IntVector2(0, -1);

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Floors each component.
        /// </summary>
        public IntVector2(Vector2 v) : this(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y))
        {
        }

        public Vector2 normalized
        {
            get
            {
                // The squares are summed as ints before the root is taken; (3, 4) has length 5 and
                // gives (0.6, 0.8). The zero vector returns (0, 0) instead of dividing by zero.
                float length = Mathf.Sqrt(x * x + y * y);
                return length > 0 ? new Vector2(x / length, y / length) : new Vector2(0, 0);
            }
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x - b.x, a.y - b.y);
        }

        /// <summary>
        /// Only vector * int is defined, so the scalar must be written on the right.
        /// </summary>
        public static IntVector2 operator *(IntVector2 a, int k)
        {
            return new IntVector2(a.x * k, a.y * k);
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Null or a boxed value of any other type compares unequal.
            return obj is IntVector2 && this == (IntVector2)obj;
        }

        public override int GetHashCode()
        {
            // Equal vectors always give equal hashes. Overflow in the multiplications wraps in the
            // default unchecked context.
            return x * 73856093 ^ y * 19349663;
        }
    }
}
