using System.Collections.Generic;

namespace DorreMex.Framework.Math
{
    public static class MathTools
    {
        /// <summary>
        /// count distinct elements in random order (a shuffle when count is the list size); fewer when the
        /// list is shorter. Uses LehmerRandom.GlobalInstance when rng is null.
        /// </summary>
        public static List<T> GetRandomNonDuplicates<T>(this List<T> list, int count, LehmerRandom rng = null)
        {
            rng = rng ?? LehmerRandom.GlobalInstance;
            var pool = new List<T>(list);
            var result = new List<T>();
            while (result.Count < count && pool.Count > 0)
            {
                int index = rng.Range(0, pool.Count);
                result.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return result;
        }

        /// <summary>
        /// Like GetRandomNonDuplicates, but each element is weighted by a bell curve centred on the middle
        /// of the list, so middle entries come up more often than the ends.
        /// </summary>
        public static List<T> GetRandomGaussianNonDuplicates<T>(this List<T> list, int count, LehmerRandom rng = null)
        {
            rng = rng ?? LehmerRandom.GlobalInstance;
            float centre = (list.Count - 1) * 0.5f;
            float sigma = System.Math.Max(1.0f, list.Count * 0.25f);
            var pool = new List<T>(list);
            var weights = new List<float>();
            for (int i = 0; i < list.Count; i++)
            {
                float z = (i - centre) / sigma;
                weights.Add((float)System.Math.Exp(-0.5f * z * z));
            }

            var result = new List<T>();
            while (result.Count < count && pool.Count > 0)
            {
                float total = 0;
                foreach (float weight in weights)
                {
                    total += weight;
                }

                float roll = rng.Value * total;
                int index = 0;
                while (index < pool.Count - 1 && roll >= weights[index])
                {
                    roll -= weights[index];
                    index++;
                }
                result.Add(pool[index]);
                pool.RemoveAt(index);
                weights.RemoveAt(index);
            }
            return result;
        }

        /// <summary>
        /// count distinct ints from min to max, both included, in random order.
        /// </summary>
        public static List<int> GetRandomNonDuplicateInts(int min, int max, int count, LehmerRandom rng = null)
        {
            var values = new List<int>();
            for (int i = min; i <= max; i++)
            {
                values.Add(i);
            }
            return values.GetRandomNonDuplicates(count, rng);
        }
    }
}
