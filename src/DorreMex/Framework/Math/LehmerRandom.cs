using System;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Park-Miller (Lehmer) generator: state = state * 48271 mod (2^31 - 1). The whole state is one number,
    /// so Current/SetCurrent replay a sequence exactly.
    /// </summary>
    public class LehmerRandom
    {
        private const uint c_Modulus = 2147483647;
        private const ulong c_Multiplier = 48271;

        public static readonly LehmerRandom GlobalInstance = new LehmerRandom();

        private static uint s_SeedCount;

        private uint m_Seed;
        private uint m_Current;

        public LehmerRandom()
        {
            SetSeedFromTime();
        }

        public uint Seed
        {
            get { return m_Seed; }
        }

        public uint Current
        {
            get { return m_Current; }
        }

        /// <summary>
        /// In [0, 1).
        /// </summary>
        public float Value
        {
            get { return System.Math.Min((float)((Next() - 1) / (double)(c_Modulus - 1)), 0.99999994f); }
        }

        public void SetSeed(uint seed)
        {
            // 0 and multiples of the modulus would lock the generator at 0.
            seed %= c_Modulus;
            m_Seed = seed == 0 ? 1 : seed;
            m_Current = m_Seed;
        }

        public void SetSeedFromTime()
        {
            // The counter keeps generators seeded within the same tick apart.
            SetSeed((uint)DateTime.Now.Ticks + ++s_SeedCount * 7919u);
        }

        public void SetCurrent(uint current)
        {
            m_Current = current;
        }

        /// <summary>
        /// max is excluded.
        /// </summary>
        public int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + (int)((Next() - 1) % (uint)(max - min));
        }

        public float Range(float min, float max)
        {
            return min + Value * (max - min);
        }

        private uint Next()
        {
            m_Current = (uint)(m_Current * c_Multiplier % c_Modulus);
            return m_Current;
        }
    }
}
