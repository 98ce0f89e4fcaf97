using System.Collections.Generic;
using DorreMex.Framework.Math;
using DorreMex.HappySliders;
using UnityEngine;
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
            uint state = rng.Current;
            var first = new List<float> { rng.Value, rng.Range(0, 7), rng.Range(-2.0f, 3.0f) };
            rng.SetCurrent(state);
            Assert.Equal(first, new List<float> { rng.Value, rng.Range(0, 7), rng.Range(-2.0f, 3.0f) });

            for (int i = 0; i < 1000; i++)
            {
                int roll = rng.Range(3, 6);
                Assert.InRange(roll, 3, 5);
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
            Assert.Equal(7.0f, ExpressionEvaluator.Evaluate("({0} + 2) * {1} / 4 - -1", new[] { 6.0f, 3.0f }));
            Assert.Equal(14.5f, ExpressionEvaluator.Evaluate("2.5 + 3 * {0}", new[] { 4.0f }));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void GeneratedLevelIsSolvedBySliding(int level)
        {
            var settings = ScriptableObject.CreateInstance<DifficultySettings>();
            settings.Levels = new List<DifficultyLevel>
            {
                new DifficultyLevel { Width = 5, Height = 8, FakeCount = 2, MinMove = 2, MaxMove = 3, CoinProbability = 1, CoinMaxCount = 3 },
                new DifficultyLevel { Width = 6, Height = 9, FakeCount = 4, MinMove = 3, MaxMove = 5, CoinProbability = 0.5f, CoinMaxCount = 2 },
                new DifficultyLevel { Width = 8, Height = 12, FakeCount = 8, MinMove = 5, MaxMove = 8, CoinProbability = 0.5f, CoinMaxCount = 4 },
            };
            DifficultyLevel d = settings.GetDifficulty(level);
            for (uint seed = 1; seed <= 20; seed++)
            {
                Map.s_LevelRandomGenerator.SetSeed(seed * 7777);
                var map = new Map();
                map.SetDimensions(d.Width, d.Height);
                map.TryGeneration(50, d.MinMove, d.MaxMove, d.FakeCount, seed == 1, d.CoinProbability, d.CoinMaxCount);
                Assert.True(CountMovesToObjective(map) > 0, "level " + level + ", seed " + seed);
            }
        }

        /// <summary>
        /// Breadth-first search over the slides Map.GetNextMoveTile allows; -1 when the objective is out of reach.
        /// </summary>
        private static int CountMovesToObjective(Map map)
        {
            var directions = new[] { Controls.Direction.Left, Controls.Direction.Up, Controls.Direction.Right, Controls.Direction.Down };
            var seen = new HashSet<IntVector2> { map.GetStartingTile().Position };
            var frontier = new List<IntVector2>(seen);
            for (int moves = 1; frontier.Count > 0; moves++)
            {
                var next = new List<IntVector2>();
                foreach (IntVector2 position in frontier)
                {
                    foreach (Controls.Direction direction in directions)
                    {
                        Tile stop = map.GetNextMoveTile(position, direction);
                        if (stop == map.GetObjectiveTile())
                        {
                            return moves;
                        }
                        if (!stop.IsDeath && seen.Add(stop.Position))
                        {
                            next.Add(stop.Position);
                        }
                    }
                }
                frontier = next;
            }
            return -1;
        }
    }
}
