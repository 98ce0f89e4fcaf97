/*
 * Builds and maintains a screen-sized snow texture for the ice map's surface material, drawn from
 * the current map's tile layout. Awake sizes the texture and its pixel buffer by graphics tier and
 * binds the texture to the "_SnowTex" slot. Each Generate redraws the pixel buffer and turns the
 * "_SnowEnabled" flag on. ShowGameOver turns the flag off again. UpdateSnowTexture gathers disk
 * centers and radii from tile borders and obstacles, then hands them to GenerateDisk in two
 * passes, writing into the shared m_TexturePixels buffer before uploading it.
 */
using DorreMex.Framework;
using DorreMex.Framework.Math;
using DorreMex.Framework.Extensions;
using UnityEngine;
using UnityEngine.Rendering;

namespace DorreMex.HappySliders
{
	public class IceMapBehaviour : MapBehaviour
	{
		private const float c_AnimationPeriod = 0.8975979f;
		private const float c_EdgeMargin = 0.1f;

		private static Color c_SnowColorShadowMask = new Color(1.0f, 0.0f, 1.0f);
		private static Color c_SnowColorSnowMask = new Color(0.0f, 1.0f, 1.0f);
		private static Color c_SnowColorShadowAlpha0 = new Color(1.0f, 0.0f, 0.0f);

		private Texture2D m_SnowTexture;
		private int m_SnowTextureWidth;
		private int m_SnowTextureHeight;
		Color[] m_TexturePixels;

		/// <summary>
		/// Pixels per tile column, with the texture split into Width + 2 columns. For example, a
		/// 1152-pixel-wide texture and Width 7 give 1152 / 9 = 128 pixels per tile.
		/// </summary>
		private float _SnowTextureTileWidth { get { return (float)m_SnowTextureWidth / (Width + 2); } }
		private float _SnowTextureTileHeight { get { return (float)m_SnowTextureHeight / (Height + 2); } }

		public override void Awake()
		{
			base.Awake();

			// Setup the snow texture.
			float textureRatio;
			// A lower tier gets a smaller texture (40% of the screen), Tier3 a larger one (80%),
			// and every other tier 60%. Bilinear filtering smooths the upscaling to screen size.
			switch(Graphics.activeTier)
			{
                case GraphicsTier.Tier1:
					textureRatio = 0.4f;
					break;
                case GraphicsTier.Tier3:
					textureRatio = 0.8f;
					break;
                default:
                    textureRatio = 0.6f;
                    break;
            }
			// Example: a 1920x1080 screen at ratio 0.6 gives a 1152x648 texture and a
			// 746,496-entry pixel buffer that every redraw reuses.
			m_SnowTextureWidth = (int) (Screen.width * textureRatio);
			m_SnowTextureHeight = (int) (Screen.height * textureRatio);
			m_SnowTexture = new Texture2D(m_SnowTextureWidth, m_SnowTextureHeight, TextureFormat.RGB24, false);
			m_SnowTexture.filterMode = FilterMode.Bilinear;
			m_SnowTexture.anisoLevel = 1;
			m_TexturePixels = new Color[m_SnowTextureWidth * m_SnowTextureHeight];

			ApplicationController.GetEnvironmentData().SurfaceMaterial.SetTexture("_SnowTex", m_SnowTexture);
		}

		public override void Generate(bool isFirstGeneration, int tutorialLevel)
		{
			base.Generate(isFirstGeneration, tutorialLevel);

			// The base generation must run first so that m_Map holds the new tiles before the snow
			// is drawn from them.
			UpdateSnowTexture();

			ApplicationController.GetEnvironmentData().SurfaceMaterial.SetFloat("_SnowEnabled", 1.0f);
		}

		public override void ShowGameOver(int level)
		{
			base.ShowGameOver(level);

			ApplicationController.GetEnvironmentData().SurfaceMaterial.SetFloat("_SnowEnabled", 0.0f);
		}

		/// <summary>
		/// Clears the buffer to the background color, then collects one disk per border segment and
		/// per obstacle patch. It draws each disk twice, first as a shadow and then as snow, and
		/// finally uploads the whole buffer with SetPixels and Apply.
		/// </summary>
		private void UpdateSnowTexture()
		{
			// Reset texture.
			m_TexturePixels.Populate(c_SnowColorShadowAlpha0);

			// These two lists run in parallel: radii[i] belongs to centers[i], and both passes
			// below rely on that pairing.
			var centers = new System.Collections.Generic.List<IntVector2>();
			var radii = new System.Collections.Generic.List<int>();
			// Draw shadow masks.
			foreach(Tile tile in m_Map.GetTiles())
			{
				foreach(Tile.BorderType borderType in tile.GetBorders())
				{
					Vector2 borderStartOffset = Vector2.zero;
					Vector2 borderDirection = Vector2.zero;
					// Each border line sits c_EdgeMargin (0.1 tile) outside the tile on its side.
					// For example, Right starts at x = 1.1 and runs upward, and Bottom starts at y
					// = -0.1 and runs rightward.
					switch(borderType)
					{
						case Tile.BorderType.Left:
							borderStartOffset = Vector2.left * c_EdgeMargin;
							borderDirection = Vector2.up;
							break;
						case Tile.BorderType.Top:
							borderStartOffset = Vector2.up * (1.0f + c_EdgeMargin);
							borderDirection = Vector2.right;
							break;
						case Tile.BorderType.Right:
							borderStartOffset = Vector2.right * (1.0f + c_EdgeMargin);
							borderDirection = Vector2.up;
							break;
						case Tile.BorderType.Bottom:
							borderStartOffset = Vector2.down * c_EdgeMargin;
							borderDirection = Vector2.right;
							break;
					}
					// Disks on the border.
					float currentOffset = 0.0f;
					bool done = false;
					while(!done)
					{
						// The edge is walked in random steps of 0.07 to 0.5 tile. A step that
						// would pass 1.0 is cut short so the last disk lands exactly at the edge's
						// end. For example, after steps of 0.3 and 0.4, a roll of 0.45 is cut to
						// 0.3, and that disk sits at offset 1.0.
						float gap = LehmerRandom.GlobalInstance.Range(1.4f * 0.05f, 0.5f);
						if(currentOffset + gap > 1.0f)
						{
							gap = 1.0f - currentOffset;
							currentOffset += gap;
							done = true;
						}
						// Each disk's radius equals the step that produced it, so neighbouring
						// disks overlap and form a continuous scalloped snow rim.
						var radius = Mathf.RoundToInt(gap * _SnowTextureTileWidth);
						radii.Add(radius);

						centers.Add(TileCoordinateToPixelCoordinates(tile.Position, borderStartOffset + borderDirection * currentOffset));
						currentOffset += gap;
					}
				}
				// An obstacle gets a large central disk of 0.4 tile plus a few random disks. Their
				// centers are kept 0.1 tile inside the tile edges, and their radii run from 0.15
				// to 0.3 tile.
				if(tile.IsObstacle)
				{
					// Disk at the center of an obstacle.
					radii.Add((int)(0.4f * _SnowTextureTileWidth));
					centers.Add(TileCoordinateToPixelCoordinates(tile.Position, new Vector2(0.5f, 0.5f)));

					// Add random disks.
					var diskCount = LehmerRandom.GlobalInstance.Range(3, 6);
					for(int i = 0; i < diskCount; ++i)
					{
						float x = LehmerRandom.GlobalInstance.Range(c_EdgeMargin, 1.0f - c_EdgeMargin);
						float y = LehmerRandom.GlobalInstance.Range(c_EdgeMargin, 1.0f - c_EdgeMargin);
						float radius = LehmerRandom.GlobalInstance.Range(c_EdgeMargin + 0.05f, 0.3f);

						radii.Add((int)(radius * _SnowTextureTileWidth));
						centers.Add(TileCoordinateToPixelCoordinates(tile.Position, new Vector2(x, y)));
					}
				}
			}

			// Each shadow disk is offset 4 pixels downward, so after the snow pass covers the
			// overlap, only a thin lower crescent of shadow stays visible under each cap.
			for(int i = 0; i < centers.Count; ++i)
			{
				// Shadow masks are drawn as disks having their center shifted down.
				GenerateDisk(m_TexturePixels, centers[i] + IntVector2.down * 4, radii[i], c_SnowColorShadowMask);
			}
			// Snow caps are generated in the second pass to prevent them from being overlapped.
			for(int i = 0; i < centers.Count; ++i)
			{
				// Snow caps are drawn as regular disks.
				GenerateDisk(m_TexturePixels, centers[i], radii[i], c_SnowColorSnowMask);
			}

			m_SnowTexture.SetPixels(m_TexturePixels);
			m_SnowTexture.Apply();
		}

		/// <summary>
		/// Scales the tile position plus a fractional offset within the tile into pixel units. For
		/// example, tile (2,3) with offset (0.5,0.5) at 128x72 pixels per tile gives (320, 252).
		/// </summary>
		private IntVector2 TileCoordinateToPixelCoordinates(IntVector2 tilePosition, Vector2 offset)
		{
			return new IntVector2(new Vector2(
				_SnowTextureTileWidth * (tilePosition.x + offset.x),
				_SnowTextureTileHeight * (tilePosition.y + offset.y)));
		}

		/// <summary>
		/// Fills a filled ellipse whose vertical radius is the horizontal one scaled by the tile
		/// aspect, so the disk looks round in tile space. For example, with tiles of 128x80 pixels,
		/// a horizontal radius of 40 gives a vertical radius of 25. A radius of 0 draws nothing
		/// because both loops are empty.
		/// </summary>
		private void GenerateDisk(Color[] pixels, IntVector2 center, int horizontalRadius, Color color)
		{
			var aspectRatio = _SnowTextureTileHeight / _SnowTextureTileWidth;
			float squaredRadius = horizontalRadius * horizontalRadius;
			var verticalRadius = Mathf.RoundToInt(horizontalRadius * aspectRatio);
			float squaredVRadius = verticalRadius * verticalRadius;
			int width = m_SnowTextureWidth;
			int length = pixels.Length;
			int centerX = center.x;
			int centerY = center.y;
			// Scans the bounding box row by row and steps pixelIndex along each row instead of
			// recomputing it. A pixel is painted when u²/rh² + j²/rv² < 1.
			for(int j = -verticalRadius; j < verticalRadius; ++j)
			{
				int u = -horizontalRadius;
				int pixelIndex = (j + centerY) * width + u + centerX;
				while(u < horizontalRadius)
				{
					if(u * u / squaredRadius + j * j / squaredVRadius < 1.0f)
					{
						// The clamp keeps every write within the buffer's bounds when a disk
						// extends past the texture's top or bottom.
						int index = Mathf.Clamp(pixelIndex, 0, length - 1);
						pixels[index] = color;
					}
					u += 1;
					pixelIndex += 1;
				}
			}
		}

		/// <summary>
		/// Paints a tile's pixel rectangle a single solid color. The color comes from
		/// UnityEngine.Random rather than the level generator, so it does not affect level
		/// sequences. The rectangle bounds are truncated products of tile size and position.
		/// </summary>
		private void DrawTile(Color[] pixels, IntVector2 pos)
		{
			// Use a random color to make tiles more distinguishable.
			Color color = new Color(Random.value, Random.value, Random.value, 1.0f);

			int xMin = (int)(_SnowTextureTileWidth * pos.x);
			int xMax = (int)(_SnowTextureTileWidth * (pos.x + 1));
			int yMin = (int)(_SnowTextureTileHeight * pos.y);
			int yMax = (int)(_SnowTextureTileHeight * (pos.y + 1));

			for(int i = xMin; i < xMax; ++i)
			{
				for(int j = yMin; j < yMax; ++j)
				{
					pixels[j * m_SnowTextureWidth + i] = color;
				}
			}
		}
	}
}
