/*
 * Holds a rectangular grid of Tile objects surrounded by a ring of death tiles, and builds levels
 * on it: fixed tutorial layouts, or random ones. TryGeneration calls Generate repeatedly; each
 * call random-walks from a start tile to an objective, placing obstacles so that each slide stops
 * at the next waypoint. The chosen layout is then decorated with spreading death tiles, decoy
 * obstacles, coins and border flags. Finally the grid size is published to shaders. SetDimensions
 * must be called before generation, and all level randomness comes from the shared
 * s_LevelRandomGenerator. GetNextMoveTile replays a slide on the finished grid.
 */
using DorreMex.Framework;
using DorreMex.Framework.Audio;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.Math;
using DorreMex.Framework.PatternsAndStructures;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Timeline;

namespace DorreMex.HappySliders
{
    public class Map
	{
		/// <summary>
		/// The single generator behind start placement, walk choices, death spreading, decoys and
		/// coins, so one sequence of its values fixes one level.
		/// </summary>
		public static LehmerRandom s_LevelRandomGenerator = new LehmerRandom();

		private enum GenerationResult
		{
			Invalid,
			Valid,
			Best
		}

		/// <summary>
		/// Upper limit on waypoints in a random walk; reaching it makes Generate return Invalid.
		/// </summary>
		private const int c_MaxMoves = 1000;
		/// <summary>
		/// Chance per roll that a void, off-path tile next to a death tile becomes death itself.
		/// </summary>
		private const float c_DeathTileProbability = 0.22f;

		int m_MapWidth;
		int m_MapHeight;
		Tile[] m_Tiles;
		Tile m_StartingTile;
		Tile m_ObjectiveTile;

		/// <summary>
		/// Adds one ring tile on each side. For example, a 7x9 playable area becomes a 9x11 grid
		/// whose outer cells are death tiles.
		/// </summary>
		public void SetDimensions(int width, int height)
		{
			m_MapWidth = width + 2;
			m_MapHeight = height + 2;
		}

		public Tile[] GetTiles()
		{
			return m_Tiles;
		}

		/// <summary>
		/// Tiles are stored row-major at y * width + x. Out-of-range coordinates return null
		/// instead of throwing.
		/// </summary>
		public Tile GetTile(int x, int y)
		{
			if(x >= 0 && x < m_MapWidth &&
			   y >= 0 && y < m_MapHeight)
			{
				return m_Tiles[y * m_MapWidth + x];
			}

			return null;
		}

		public Tile GetTile(IntVector2 v)
		{
			return GetTile(v.x, v.y);
		}

		/// <summary>
		/// Neighbours are checked in the order left, up, right, down, and off-grid ones are
		/// skipped, so a corner tile yields only two.
		/// </summary>
		public List<Tile> GetAdjacentTiles(Tile t)
		{
			var adjacentTiles = new List<Tile>();

			var adjacentTilePositions = new List<IntVector2>() {
				IntVector2.left,
				IntVector2.up,
				IntVector2.right,
				IntVector2.down
			};

			foreach(var adjacentTilePosition in adjacentTilePositions)
			{
				Tile adjacentTile;
				if((adjacentTile = GetTile(t.Position + adjacentTilePosition)) != null)
				{
					adjacentTiles.Add(adjacentTile);
				}
			}

			return adjacentTiles;
		}

		public Tile GetAdjacentTile(Tile t, Controls.Direction d)
		{
			return GetTile(t.Position + Controls.DirectionToVector(d));
		}

		/// <summary>
		/// Counts the steps from source to the grid edge in direction d. For example, with width 9,
		/// x = 3 and Right, the result is 9 - 1 - 3 = 5. Direction.None yields 0.
		/// </summary>
		public int GetMaxAllowedMove(IntVector2 source, Controls.Direction d)
		{
			switch(d)
			{
				case Controls.Direction.Left:
					return source.x;
				case Controls.Direction.Right:
					return m_MapWidth - 1 - source.x;
				case Controls.Direction.Down:
					return source.y;
				case Controls.Direction.Up:
					return m_MapHeight - 1 - source.y;
			}

			return 0;
		}

		/// <summary>
		/// Simulates a slide: it moves tile by tile until the next tile is an obstacle, returning
		/// the last tile reached (source itself if blocked immediately), or until it enters a death
		/// or objective tile, returning that tile. There is no null check, so the walk depends on
		/// the death ring to stop it before it leaves the grid.
		/// </summary>
		public Tile GetNextMoveTile(IntVector2 source, Controls.Direction d)
		{
			Tile nextTile = GetTile(source);

			IntVector2 currentPosition = source + Controls.DirectionToVector(d);
			while(true)
			{
				Tile newTile = GetTile(currentPosition);

				if(newTile.IsObstacle)
				{
					return nextTile;
				}

				if(newTile.IsDeath || newTile.IsObjective)
				{
					return newTile;
				}

				nextTile = newTile;
				currentPosition += Controls.DirectionToVector(d);
			}
		}

		public Tile GetStartingTile()
		{
			return m_StartingTile;
		}

		public Tile GetObjectiveTile()
		{
			return m_ObjectiveTile;
		}

		private List<int> GetVoidTiles()
		{
			var voidTiles = new List<int>();

			for(int i = 0; i < m_Tiles.Length; ++i)
			{
				if(m_Tiles[i].IsVoid)
				{
					voidTiles.Add(i);
				}
			}


			return voidTiles;
		}

		private List<int> GetVoidMainPathTiles()
		{
			var voidTiles = new List<int>();

			for(int i = 0; i < m_Tiles.Length; ++i)
			{
				if(m_Tiles[i].IsVoid && m_Tiles[i].IsMainPathTile)
				{
					voidTiles.Add(i);
				}
			}


			return voidTiles;
		}

		/// <summary>
		/// Builds one of three hand-placed layouts, using grid indices of the form row * m_MapWidth
		/// + column. Rows up to 8 and columns up to 5 are used, so the grid must be at least 6 wide
		/// and 9 tall. Any other level value leaves moveList empty, while ShowDebugPath reads at
		/// least two waypoints.
		/// </summary>
		public void GenerateTutorialLevel(int level)
		{
			m_Tiles = new Tile[m_MapWidth * m_MapHeight];
			for(int i = 0; i < m_MapWidth; ++i)
			{
				for(int j = 0; j < m_MapHeight; ++j)
				{
					if(i == 0 || j == 0 || i == (m_MapWidth - 1) || j == (m_MapHeight - 1))
					{
						m_Tiles[j * m_MapWidth + i] = new Tile(Tile.TileType.Death, new IntVector2(i, j));
					}
					else
					{
						m_Tiles[j * m_MapWidth + i] = new Tile(Tile.TileType.Void, new IntVector2(i, j));
					}
				}
			}
		
			// Waypoints of the intended solution, in order from the start tile; they are used only
			// to draw the guide line.
			var moveList = new List<IntVector2>();
			if(level == 0)
			{
				m_Tiles[1 * m_MapWidth + 5].SetTileType(Tile.TileType.Death);

				m_Tiles[3 * m_MapWidth + 2].SetTileType(Tile.TileType.Start);
				m_Tiles[3 * m_MapWidth + 5].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[4 * m_MapWidth + 0].SetTileType(Tile.TileType.Death);
				m_Tiles[4 * m_MapWidth + 3].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[5 * m_MapWidth + 1].SetTileType(Tile.TileType.Death);
				m_Tiles[5 * m_MapWidth + 3].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[6 * m_MapWidth + 3].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[6 * m_MapWidth + 4].SetTileType(Tile.TileType.Objective);
				
				m_Tiles[8 * m_MapWidth + 5].SetTileType(Tile.TileType.Death);

				m_StartingTile = m_Tiles[3 * m_MapWidth + 2];
				m_ObjectiveTile = m_Tiles[6 * m_MapWidth + 4];
				moveList.Add(new IntVector2(2, 3));
				moveList.Add(new IntVector2(4, 3));
				moveList.Add(new IntVector2(4, 6));
			}
			else if(level == 1)
			{
				m_Tiles[1 * m_MapWidth + 1].SetTileType(Tile.TileType.Death);
				m_Tiles[1 * m_MapWidth + 3].SetTileType(Tile.TileType.Death);
				m_Tiles[1 * m_MapWidth + 4].SetTileType(Tile.TileType.Death);

				m_Tiles[2 * m_MapWidth + 1].SetTileType(Tile.TileType.Death);

				m_Tiles[3 * m_MapWidth + 1].SetTileType(Tile.TileType.Obstacle);
				m_Tiles[3 * m_MapWidth + 4].SetTileType(Tile.TileType.Start);

				m_Tiles[5 * m_MapWidth + 5].SetTileType(Tile.TileType.Death);

				m_Tiles[6 * m_MapWidth + 2].SetTileType(Tile.TileType.Objective);
				m_Tiles[6 * m_MapWidth + 5].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[7 * m_MapWidth + 5].SetTileType(Tile.TileType.Death);

				m_Tiles[8 * m_MapWidth + 2].SetTileType(Tile.TileType.Death);
				m_Tiles[8 * m_MapWidth + 3].SetTileType(Tile.TileType.Obstacle);
				m_Tiles[8 * m_MapWidth + 5].SetTileType(Tile.TileType.Death);

				m_StartingTile = m_Tiles[3 * m_MapWidth + 4];
				m_ObjectiveTile = m_Tiles[6 * m_MapWidth + 2];
				moveList.Add(new IntVector2(4, 3));
				moveList.Add(new IntVector2(2, 3));
				moveList.Add(new IntVector2(2, 6));
			}
			else if(level == 2)
			{
				m_Tiles[1 * m_MapWidth + 3].SetTileType(Tile.TileType.Death);

				m_Tiles[2 * m_MapWidth + 4].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[3 * m_MapWidth + 2].SetTileType(Tile.TileType.Objective);

				m_Tiles[5 * m_MapWidth + 3].SetTileType(Tile.TileType.Obstacle);

				m_Tiles[6 * m_MapWidth + 1].SetTileType(Tile.TileType.Death);
				m_Tiles[6 * m_MapWidth + 2].SetTileType(Tile.TileType.Death);

				m_Tiles[7 * m_MapWidth + 1].SetTileType(Tile.TileType.Death);
				m_Tiles[7 * m_MapWidth + 2].SetTileType(Tile.TileType.Start);
				m_Tiles[7 * m_MapWidth + 5].SetTileType(Tile.TileType.Obstacle);
				
				m_Tiles[8 * m_MapWidth + 2].SetTileType(Tile.TileType.Death);
				m_Tiles[8 * m_MapWidth + 3].SetTileType(Tile.TileType.Death);

				m_StartingTile = m_Tiles[7 * m_MapWidth + 2];
				m_ObjectiveTile = m_Tiles[3 * m_MapWidth + 2];
				moveList.Add(new IntVector2(2, 7));
				moveList.Add(new IntVector2(4, 7));
				moveList.Add(new IntVector2(4, 3));
				moveList.Add(new IntVector2(2, 3));
			}

			// Shader globals receive the full size including the ring, the same values
			// TryGeneration publishes.
			Shader.SetGlobalFloat("g_MapWidth", m_MapWidth);
			Shader.SetGlobalFloat("g_MapHeight", m_MapHeight);

			// Only non-death tiles look at their neighbours, and every ring cell is death, so each
			// lookup stays inside the grid.
			for(int i = 0; i < m_Tiles.Length; ++i)
			{
				UpdateBorders(m_Tiles[i]);
			}

			ShowDebugPath(moveList);
		}

		/// <summary>
		/// Repeats Generate at least tryCount times and continues past that until some attempt is
		/// valid. It stops at once on a Best result, which leaves that attempt's tiles in place.
		/// Otherwise it restores the first Valid snapshot. After that, the death spreading, decoy
		/// obstacles, borders and coins are applied to whichever layout was kept.
		/// </summary>
		public void TryGeneration(int tryCount, int minMove, int maxMove, int fakeCount, bool isFirstGeneration,
								  float coinProbability, int coinMaxCount)
		{
			var validMoveList = new List<IntVector2>();
			Tile[] validTiles = new Tile[0];
			Tile validStart = null;
			Tile validObjective = null;
			bool hasValid = false;
			bool hasBest = false;
			for(int gi = 0; gi < tryCount || !hasValid; gi++)
			{
				List<IntVector2> moveList;
				switch(Generate(minMove, maxMove, isFirstGeneration, out moveList))
				{
					case GenerationResult.Invalid:
						break;
					
					case GenerationResult.Valid:
						if(!hasValid)
						{
							// Generate allocates a fresh array on every call, so holding this
							// reference keeps the snapshot intact through later attempts.
							validTiles = m_Tiles;
							validMoveList = moveList;
							validStart = m_StartingTile;
							validObjective = m_ObjectiveTile;
							hasValid = true;
						}
						break;

					case GenerationResult.Best:
					default:
						hasValid = true;
						hasBest = true;
						break;
				}

				if(hasBest) break;
			}

			if(!hasBest && hasValid)
			{
				m_Tiles = validTiles;
				m_StartingTile = validStart;
				m_ObjectiveTile = validObjective;
			}
			
			// Every ring cell seeds death spreading once. The column loop covers rows 1 to
			// height-2 only, so the four corners are not rolled twice.
			for(int i = 0; i < m_MapWidth; ++i)
			{
				RollDeathTiles(GetTile(i, 0));
				RollDeathTiles(GetTile(i, m_MapHeight - 1));
			}

			for(int j = 1; j < m_MapHeight - 1; ++j)
			{
				RollDeathTiles(GetTile(0, j));
				RollDeathTiles(GetTile(m_MapWidth - 1, j));
			}

			// Decoy obstacles go only on void tiles off the solution path, so the intended route
			// and its stopping obstacles stay unchanged.
			var voidNonMainPathTiles = new List<Tile>();
			for(int i = 0; i < m_Tiles.Length; ++i)
			{
				if(m_Tiles[i].IsVoid && !m_Tiles[i].IsMainPathTile)
				{
					voidNonMainPathTiles.Add(m_Tiles[i]);
				}
			}

			var fakeTiles = voidNonMainPathTiles.GetRandomNonDuplicates(fakeCount, s_LevelRandomGenerator);
			for(int i = 0; i < fakeTiles.Count; ++i)
			{
				fakeTiles[i].SetTileType(Tile.TileType.Obstacle);
			}

			// Borders are computed after all death and obstacle changes, because they depend on
			// the final death tiles.
			for(int i = 0; i < m_Tiles.Length; ++i)
			{
				UpdateBorders(m_Tiles[i]);
			}

			AddCoins(coinProbability, coinMaxCount);

			Shader.SetGlobalFloat("g_MapWidth", m_MapWidth);
			Shader.SetGlobalFloat("g_MapHeight", m_MapHeight);
		}

		/// <summary>
		/// Runs one random walk on a fresh grid. It returns Invalid on a dead end or at c_MaxMoves.
		/// It returns Best when the number of slides, moveList.Count - 1, falls between minMove and
		/// maxMove inclusive, and Valid otherwise. moveList always starts with the start tile's
		/// position.
		/// </summary>
		private GenerationResult Generate(int minMove, int maxMove, bool isFirstGeneration, out List<IntVector2> moveList)
		{
			m_Tiles = new Tile[m_MapWidth * m_MapHeight];
			var feasibleTiles = new List<int>();
			var voidTilesAffectedByMove = new HashSet<IntVector2>();

			// First iteration: Add tiled of Death and Void type.
			for(int i = 0; i < m_MapWidth; ++i)
			{
				for(int j = 0; j < m_MapHeight; ++j)
				{
					if(i == 0 || j == 0 || i == (m_MapWidth - 1) || j == (m_MapHeight - 1))
					{
						m_Tiles[j * m_MapWidth + i] = new Tile(Tile.TileType.Death, new IntVector2(i, j));
					}
					else
					{
						m_Tiles[j * m_MapWidth + i] = new Tile(Tile.TileType.Void, new IntVector2(i, j));
						// feasibleTiles collects only interior indices, so start and objective
						// never land on the death ring.
						feasibleTiles.Add(j * m_MapWidth + i);
					}
				}
			}

			// Second iteration: Place starting and objective tiles.
			List<int> randIdx;
			// The inner loop rejects pairs that are orthogonally adjacent: an index gap of 1 means
			// the same row, and a gap of width means the same column. The outer loop, on the first
			// generation only, keeps the start index between 30% and 60% of the tile count. For
			// example, on a 9x11 grid that is index 30 to 59, rows 3 to 6.
			do
			{
				do
				{
					randIdx = feasibleTiles.GetRandomNonDuplicates(2, s_LevelRandomGenerator);
				} while(Mathf.Abs(randIdx[0] - randIdx[1]) == 1 || Mathf.Abs(randIdx[0] - randIdx[1]) == m_MapWidth);
			} while(isFirstGeneration && (randIdx[0] < m_Tiles.Length * 0.3f || randIdx[0] > m_Tiles.Length * 0.6f));

			m_StartingTile = m_Tiles[randIdx[0]];
			m_ObjectiveTile = m_Tiles[randIdx[1]];
			m_StartingTile.SetTileType(Tile.TileType.Start);
			m_ObjectiveTile.SetTileType(Tile.TileType.Objective);

			// Third iteration: Add the sequence of tiles leading to the objective tile.
			// To do so, the algorithms does a random walk, taking into account only orthogonal neighbors.
			// Note that the generated path will not contain sequences of "left-right" or "up-down"
			// back and forths, since the genrator does not take into account the line just
			// passed to plan the next one.
			IntVector2 position = m_StartingTile.Position;
			// Waypoint positions reached so far are recorded in voidTilesAffectedByMove, and later
			// slides may not stop on them.
			IntVector2 objective = m_ObjectiveTile.Position;
			Controls.Direction oldDir = Controls.Direction.None;
			moveList = new List<IntVector2>() { position };
			while(position != objective)
			{
				if(moveList.Count >= c_MaxMoves)
				{
					// Invalid move. Retry world generation.
					return GenerationResult.Invalid;
				}

				// Possible directions from this tile.
				var directions = new List<Controls.Direction>() {
					Controls.Direction.Down,
					Controls.Direction.Left,
					Controls.Direction.Right,
					Controls.Direction.Up
				};

				// Do not generate similar sequences to the last one, and prevent back and forths in the generated
				// sequence.
				var oldOppDir = Controls.Direction.None;
				// Removing both the last direction and its reverse forces the walk to alternate
				// between horizontal and vertical slides.
				if(oldDir != Controls.Direction.None)
				{
					directions.Remove(oldOppDir = Controls.GetReverseDirection(oldDir));
					directions.Remove(oldDir);
				}

				// Valid moves for generation. Stores the length of the valid segment in that direction.
				var feasibleDirections = new Dictionary<Controls.Direction, List<int>>();
				var directionTowardsObjective = Controls.Direction.None;
				int distanceToObjective = -1;
				for(int i = directions.Count - 1; i >= 0; --i)
				{
					var dir = directions[i];
					var directionVector = Controls.DirectionToVector(dir);

					var feasibleDistances = new List<int>();
					// Distance k is a candidate stop if its tile passes IsEmpty and is not an
					// earlier waypoint. It must also either be the objective, or the tile after it
					// must be void or obstacle and off the main path, so that a stopping obstacle
					// can stand there. Tiles beyond the objective are still scanned.
					for(int k = 1; k <= GetMaxAllowedMove(position, dir); ++k)
					{
						Tile currentTile = GetTile(position + directionVector * k);
						Tile nextTile = GetTile(position + directionVector * (k + 1));

						// First, check if the current tile is a possible destination. It has to meet the following requirements:
						//  1. It has to be an empty tile.
						//  2. It has to be free of previous moves.
						//  3. Either:
						//     3a. It is the objective tile: the generation ends and this is the optimal direction
						//     3b. The next tile after this one is a non-main path tile of type "void" or "obstacle".
						// Then, check if the tile isn't valid anymore because of an obstacle.
						if(currentTile != null && currentTile.IsEmpty && !voidTilesAffectedByMove.Contains(currentTile.Position))
						{
							if(currentTile.IsObjective ||
							   (nextTile != null && !nextTile.IsMainPathTile && (nextTile.IsVoid || nextTile.IsObstacle)))
							{
								if(currentTile.IsObjective)
								{
									directionTowardsObjective = dir;
									distanceToObjective = k;
								}

								feasibleDistances.Add(k);
								continue;
							}
						}

						// Obstacle. Stop searching.
						if(currentTile != null && currentTile.IsObstacle)
						{
							// A slide cannot pass an existing obstacle, so distances beyond it are
							// not possible.
							break;
						}
					}

					// Cannot move in this direction.
					if(feasibleDistances.Count == 0)
					{
						// Removing from directions while iterating backwards is valid because index i has
						// already been visited.
						directions.Remove(dir);
						continue;
					}

					feasibleDirections.Add(dir, feasibleDistances);
				}

				// Dead end. Retry world generation.
				if(directions.Count == 0)
				{
					// If every direction was removed, no slide can continue from here.
					return GenerationResult.Invalid;
				}

				// Range upper bound excludes directions.Count here, so it indexes directions safely.
				Controls.Direction newDir = directions[s_LevelRandomGenerator.Range(0, directions.Count)];

				int moveDistance;
				if(newDir == directionTowardsObjective)
				{
					// Force the algorithm to stop when the objective has been reached.
					moveDistance = feasibleDirections[newDir].GetRandomGaussianNonDuplicates(1, s_LevelRandomGenerator)[0];
					// The cap stops the chosen slide from passing the objective, because distances
					// beyond it were also accepted. A smaller roll stops short and the walk
					// continues.
					if(moveDistance >= distanceToObjective)
					{
						moveDistance = distanceToObjective;
					}
				}
				else
				{
					// Place obstacles and check for limits.
					if(directionTowardsObjective != Controls.Direction.None)
					{
						// When the objective is reachable but another direction was chosen, a void
						// off-path tile right next to the current waypoint on the objective side
						// becomes an obstacle. This blocks that straight slide from this waypoint.
						Tile newTile = GetTile(position + Controls.DirectionToVector(directionTowardsObjective));

						if(!newTile.IsMainPathTile)
						{
							// Non-main path tile. We can place an obstacle, if it is of void type.
							if(newTile.IsVoid)
							{
								newTile.SetTileType(Tile.TileType.Obstacle);
							}
						}
					}

					moveDistance = feasibleDirections[newDir].GetRandomGaussianNonDuplicates(1, s_LevelRandomGenerator)[0];
				}

				// Iterate over the new tiles of the sequence.
				for(int j = 1; j <= moveDistance; ++j)
				{
					// Marking the slid-over tiles as main path keeps later decoys, death spreading
					// and stopping obstacles off them.
					GetTile(position + Controls.DirectionToVector(newDir) * j).IsMainPathTile = true;
				}

				oldDir = newDir;
				position = position + Controls.DirectionToVector(newDir) * moveDistance;
				moveList.Add(position);
				voidTilesAffectedByMove.Add(position);

				// Place a stopping obstacle after the move when the objective hasn't been reached.
				if(!GetTile(position).IsObjective)
				{
					// This stop tile was checked during the scan to be void or obstacle and off
					// the main path, so converting it does not cut an earlier segment.
					GetTile(position + Controls.DirectionToVector(newDir)).SetTileType(Tile.TileType.Obstacle);
				}
			}

			// Example: with minMove 3 and maxMove 5, a walk of 4 to 6 waypoints (3 to 5 slides)
			// counts as Best.
			if(moveList.Count > minMove && moveList.Count <= maxMove+1)
			{
				// Found a good path.
				return GenerationResult.Best;
			}

			return GenerationResult.Valid;
		}

		/// <summary>
		/// Each tile that turns to death re-rolls its own neighbours, so death spreads inward in
		/// random patches. The recursion ends because every conversion removes a void tile and only
		/// void tiles convert.
		/// </summary>
		private void RollDeathTiles(Tile t)
		{
			foreach(var adjacentTile in GetAdjacentTiles(t))
			{
				if(adjacentTile.IsVoid && !adjacentTile.IsMainPathTile)
				{
					float roll = s_LevelRandomGenerator.Value;
					if(roll <=c_DeathTileProbability)
					{
						adjacentTile.SetTileType(Tile.TileType.Death);
						RollDeathTiles(adjacentTile);
					}
				}
			}
		}

		/// <summary>
		/// Flags each side of a non-death tile that faces a death tile. The snow renderer reads
		/// these flags to draw a rim along those edges.
		/// </summary>
		private void UpdateBorders(Tile t)
		{
			if(!t.IsDeath)
			{
				if(GetAdjacentTile(t, Controls.Direction.Down).IsDeath)
				{
					t.AddBorder(Tile.BorderType.Bottom);
				}

				if(GetAdjacentTile(t, Controls.Direction.Up).IsDeath)
				{
					t.AddBorder(Tile.BorderType.Top);
				}

				if(GetAdjacentTile(t, Controls.Direction.Left).IsDeath)
				{
					t.AddBorder(Tile.BorderType.Left);
				}

				if(GetAdjacentTile(t, Controls.Direction.Right).IsDeath)
				{
					t.AddBorder(Tile.BorderType.Right);
				}
			}
		}

		/// <summary>
		/// With chance coinProbability, places Range(0, coinMaxCount) + 1 coins: one on a void
		/// main-path tile, and the rest on any void tiles.
		/// </summary>
		private void AddCoins(float coinProbability, int coinMaxCount)
		{
			if(s_LevelRandomGenerator.Value <= coinProbability)
			{
				var randomCount = s_LevelRandomGenerator.Range(0, coinMaxCount) + 1;
				AddCoins(true, 1);
				AddCoins(false, randomCount - 1);
			}
		}

		private void AddCoins(bool onMainPath, int count)
		{
			// Candidates are tile indices, so the chosen ones index m_Tiles directly.
			var coinTileCandidateIndices = onMainPath ? GetVoidMainPathTiles() : GetVoidTiles();
			var indices = coinTileCandidateIndices.GetRandomNonDuplicates(count, s_LevelRandomGenerator);
			for(int i = 0; i < indices.Count; i++)
			{
				m_Tiles[indices[i]].SetTileType(Tile.TileType.Coin);
			}
		}

		/// <summary>
		/// Feeds the waypoints to the path LineRenderer in the XZ plane, with y = 0. The first
		/// point is pushed half a tile toward the second waypoint and the last point pulled half a
		/// tile back toward the one before. For example, start (2,3) with next (4,3) draws from
		/// (2.5, 0, 3). At least two waypoints are required.
		/// </summary>
		private static void ShowDebugPath(List<IntVector2> moveList)
		{
			// Debug rendering of the path.
			var line = ApplicationController.Instance.m_PathRenderer;
			line.sortingLayerName = "Props";

			Vector3[] points = new Vector3[moveList.Count];
			// Handle starting distance.
			Vector3 diff = (moveList[1] - moveList[0]).normalized * 0.5f;
			points[0] = new Vector3(moveList[0].x + diff.x, 0.0f, moveList[0].y + diff.y);

			// All other turn points.
			for(int i = 1; i < moveList.Count - 1; ++i)
			{
				points[i] = new Vector3(moveList[i].x, 0.0f, moveList[i].y);
			}

			// Handle ending distances.
			diff = (moveList[moveList.Count - 1] - moveList[moveList.Count - 2]).normalized * 0.5f;
			points[moveList.Count - 1] = new Vector3(
				moveList[moveList.Count - 1].x - diff.x,
				0.0f,
				moveList[moveList.Count - 1].y - diff.y);

			line.positionCount = moveList.Count;
			line.SetPositions(points);
		}
	}
}
