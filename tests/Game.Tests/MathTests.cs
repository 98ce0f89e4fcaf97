/*
 * Checks LehmerRandom and ExpressionEvaluator: a saved generator state replays the same draws,
 * picks stay within bounds, and formulas honour placeholders and precedence.
 */
using System.Collections.Generic;
using DorreMex.Framework.Math;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MathTests
    {
        public MathTests()
        {
            UnityEngine.StandIn.Player.Reset();
        }

        [Fact]
        public void LehmerRandomReplaysAfterSetCurrent()
        {
            var rng = new LehmerRandom();
            rng.SetSeedFromTime();
            rng.Range(0, 100);
            // Current is the whole generator state, so SetCurrent with it must reproduce the next
            // three draws exactly.
            uint state = rng.Current;
            var first = new List<float> { rng.Value, rng.Range(0, 7), rng.Range(-2.0f, 3.0f) };
            rng.SetCurrent(state);
            Assert.Equal(first, new List<float> { rng.Value, rng.Range(0, 7), rng.Range(-2.0f, 3.0f) });

            for (int i = 0; i < 1000; i++)
            {
                // The integer Range excludes its upper bound, so 6 is never returned.
                Assert.InRange(rng.Range(3, 6), 3, 5);
            }
            var permutation = MathTools.GetRandomNonDuplicateInts(0, 9, 10, rng);
            permutation.Sort();
            Assert.Equal(new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, permutation);
            Assert.Equal(2, new List<int> { 4, 5 }.GetRandomNonDuplicates(5, rng).Count);

            rng.SetCurrent(247665088);
            Assert.True(rng.Value < 1);
        }

        [Fact]
        public void ExpressionEvaluatorUsesValuesAndPrecedence()
        {
            // (6+2)*3/4 - -1 = 24/4 + 1 = 7, so {0} and {1} index the values array and the second
            // minus is read as unary.
            Assert.Equal(7.0f, ExpressionEvaluator.Evaluate("({0} + 2) * {1} / 4 - -1", new[] { 6.0f, 3.0f }));
            Assert.Equal(14.5f, ExpressionEvaluator.Evaluate("2.5 + 3 * {0}", new[] { 4.0f }));
        }

    }
}
