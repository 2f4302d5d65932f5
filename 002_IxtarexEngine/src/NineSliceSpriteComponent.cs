/*
 * Builds a sprite mesh as a 3×3 grid of quads: the border cells keep their extent, and the middle
 * cell stretches. HorizontalScaledBounds and VerticalScaledBounds give the border positions as
 * fractions of the sprite. Changing either bound, Scale or the slice toggle calls UpdateQuad,
 * which takes a snapshot of the settings and rebuilds the mesh parts on the render context.
 * OnRender copies the GameObject's local scale into Scale before the base sprite rendering, so a
 * changed scale leads to a rebuild. The IFastAccess members read and write these fields and
 * properties by integer token and pass other tokens up to SpriteComponent.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Util;

	/// <summary>
	/// A sprite component which will maintain a resolution-independent border around the sprite, similar to a 9-way
	/// menu panel. The sprite is source from a texture atlas, and will use the texture coordinates of the atlas to
	/// derive the borders of which to keep fixed.
	/// </summary>
	[Component("Obsolete/Graphics/NineSliceSprite", false), KeepInHeadlessMode(false), Obsolete]
	public class NineSliceSpriteComponent : SpriteComponent, IFastAccess
	{
		/// <summary>
		/// Token lookup table shared by every instance; aqm fills it on first use.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Used as fractions from 0 to 1: X ends the left border and Y starts the right one, both
		/// as texture coordinates and as fractions of Size divided by Scale.
		/// </summary>
		private Vector2 horizontalBounds;
		private Vector2 verticalBounds;
		/// <summary>
		/// Divides Size in UpdateQuad, so a zero component gives infinite or NaN positions.
		/// </summary>
		private Vector2 scale;
		/// <summary>
		/// When true, UpdateQuad adds a second, line-list part over the same vertices.
		/// </summary>
		private bool showSlices;

		/// <summary>
		/// The bounds to use horizontally on the sprite source, where (x, y) are the left and right pixel widths to
		/// keep fixed when scaling.
		/// </summary>
		public Vector2 HorizontalScaledBounds
		{
			get
			{
				return horizontalBounds;
			}
			set
			{
				if (horizontalBounds != value)
				{
					horizontalBounds = value;

					this.UpdateQuad();
				}
			}
		}

		/// <summary>
		/// The bounds to use vertically on the sprite source, where (x, y) are the top and bottom pixel heights to
		/// keep fixed when scaling.
		/// </summary>
		public Vector2 VerticalScaledBounds
		{
			get
			{
				return verticalBounds;
			}
			set
			{
				if (verticalBounds != value)
				{
					verticalBounds = value;

					this.UpdateQuad();
				}
			}
		}

		private Vector2 Scale
		{
			get
			{
				return scale;
			}
			set
			{
				// OnRender assigns this on every call, so this check stops a mesh rebuild unless
				// the scale actually changed.
				if (scale != value)
				{
					scale = value;

					this.UpdateQuad();
				}
			}
		}

		public NineSliceSpriteComponent()
		{
			// Until the first OnRender, a scale of one makes the border arithmetic use Size
			// unchanged.
			scale = new Vector2(1, 1);
		}

		/// <summary>
		/// Replaces the base single quad with nine quads; UpdateMaterial passes the replaced
		/// material here to be disposed.
		/// </summary>
		protected override void UpdateQuad(Material oldMaterial)
		{
			// Values are copied on the calling thread so the lambda works from one consistent
			// snapshot rather than reading properties later.
			float opacity = this.Opacity;
			Color32 color = this.Color;

			Vector2 size = this.Size;
			Vector2 uvScale = this.UVScale;
			Vector2 uvOffset = this.UVOffset;
			Vector2 horizontalBounds = this.HorizontalScaledBounds;
			Vector2 verticalBounds = this.VerticalScaledBounds;
			Vector2 scale = this.Scale;
			bool showSlices = this.showSlices;
			Material mat = this.material;

			GameApplication.Instance.RenderContext.Run(() =>
			{
				oldMaterial?.Dispose();
				this.ClearParts();

				Color32 actualColor = (color.ToColor() * opacity).ToColor32();
				Vector2 halfSize = size * 0.5f;
				// Example: Size (4,2) with Scale (2,1) gives actualSize (2,2), so a larger Scale
				// gives narrower borders in local units.
				Vector2 actualSize = size / scale;

				// V ranges for the three rows of the texture, taken from VerticalScaledBounds;
				// with bounds (0.25,0.75) they are 0–0.25, 0.25–0.75 and 0.75–1.
				Vector2[] normalizedTexturePoints = new Vector2[]
				{
					new Vector2(0, verticalBounds[0]),
					new Vector2(verticalBounds[0], verticalBounds[1]),
					new Vector2(verticalBounds[1], 1),
				};

				// Spans along Size.X from HorizontalScaledBounds; with halfSize.X 2, actualSize.X
				// 2 and bounds (0.25,0.75) they are [-2,-1.5], [-1.5,1.5] and [1.5,2].
				Vector2[] yPositions = new Vector2[]
				{
					new Vector2(-halfSize.X, -halfSize.X + horizontalBounds[0] * actualSize.X),
					new Vector2(-halfSize.X + horizontalBounds[0] * actualSize.X, halfSize.X - (1 - horizontalBounds[1]) * actualSize.X),
					new Vector2(halfSize.X - (1 - horizontalBounds[1]) * actualSize.X, halfSize.X)
				};

				Vector2[] normalizedXTexturePoints = new Vector2[]
				{
					new Vector2(0, horizontalBounds[0]),
					new Vector2(horizontalBounds[0], horizontalBounds[1]),
					new Vector2(horizontalBounds[1], 1),
				};

				// Spans along Size.Y from VerticalScaledBounds; with halfSize.Y 1, actualSize.Y 2
				// and bounds (0.25,0.75) they are [-1,-0.5], [-0.5,0.5] and [0.5,1]. These spans
				// feed the vertex X coordinate below.
				Vector2[] xPositions = new Vector2[]
				{
					new Vector2(-halfSize.Y, -halfSize.Y + verticalBounds[0] * actualSize.Y),
					new Vector2(-halfSize.Y + verticalBounds[0] * actualSize.Y, halfSize.Y - (1 - verticalBounds[1]) * actualSize.Y),
					new Vector2(halfSize.Y - (1 - verticalBounds[1]) * actualSize.Y, halfSize.Y),
				};

				// Nine cells of six vertices each (two triangles per cell, no index buffer).
				SpriteComponent.Vertex[] vertices = new SpriteComponent.Vertex[54];

				for (int y = 0; y < 3; y++)
				{
					Vector2 yPosition = yPositions[y];
					Vector2 yTexture = normalizedXTexturePoints[y];

					for (int x = 0; x < 3; x++)
					{
						Vector2 xPosition = xPositions[x];
						Vector2 xTexture = normalizedTexturePoints[x];

						// Cell index y*3+x times six picks the cell's first vertex; y=1, x=2
						// writes vertices 30 to 35. Texture values are mapped into UVRegion, so u
						// 0.25 with UVOffset.X 0.5 and UVScale.X 0.5 becomes 0.625.
						vertices[(y * 3 + x) * 6] = new SpriteComponent.Vertex
						{
							Position = new Vector3(xPosition.Y, yPosition.Y, 0),
							Texture = new Vector2(yTexture.Y, xTexture.X) * uvScale + uvOffset,
							Color = actualColor
						};

						vertices[1 + (y * 3 + x) * 6] = new SpriteComponent.Vertex
						{
							Position = new Vector3(xPosition.X, yPosition.Y, 0),
							Texture = new Vector2(yTexture.X, xTexture.X) * uvScale + uvOffset,
							Color = actualColor
						};

						vertices[2 + (y * 3 + x) * 6] = new SpriteComponent.Vertex
						{
							Position = new Vector3(xPosition.X, yPosition.X, 0),
							Texture = new Vector2(yTexture.X, xTexture.Y) * uvScale + uvOffset,
							Color = actualColor
						};

						vertices[3 + (y * 3 + x) * 6] = new SpriteComponent.Vertex
						{
							Position = new Vector3(xPosition.X, yPosition.X, 0),
							Texture = new Vector2(yTexture.X, xTexture.Y) * uvScale + uvOffset,
							Color = actualColor
						};

						vertices[4 + (y * 3 + x) * 6] = new SpriteComponent.Vertex
						{
							Position = new Vector3(xPosition.Y, yPosition.X, 0),
							Texture = new Vector2(yTexture.Y, xTexture.Y) * uvScale + uvOffset,
							Color = actualColor
						};

						vertices[5 + (y * 3 + x) * 6] = new SpriteComponent.Vertex
						{
							Position = new Vector3(xPosition.Y, yPosition.Y, 0),
							Texture = new Vector2(yTexture.Y, xTexture.X) * uvScale + uvOffset,
							Color = actualColor
						};
					}
				}

				// One triangle-list part holds all 54 vertices as 18 triangles with the current
				// material.
				MeshPart<SpriteComponent.Vertex> part = this.AddPart<SpriteComponent.Vertex>(PrimitiveType.TriangleList, 3 * 3 * 6, 0, mat);
				part.SetVertices(vertices);
				part.PrimitiveCount = 3 * 3 * 2;

				if (showSlices)
				{
					// Debug part with no material: the 54 vertices are read in consecutive pairs
					// as 27 lines.
					MeshPart<SpriteComponent.Vertex> linePart = this.AddPart<SpriteComponent.Vertex>(PrimitiveType.LineList, 54, 0, null);
					linePart.SetVertices(vertices);
					linePart.PrimitiveCount = 3 * 3 * 3;
				}
			}, SynchronizationContextRunOption.Send);
		}

		public override void OnRender(RenderInfo renderInfo)
		{
			// Sizzle.YX swaps the X and Y components of the local scale before they become Scale.
			this.Scale = this.GameObject.LocalScale.Sizzle.YX;

			base.OnRender(renderInfo);
		}

		[Verb]
		public void ShowSlices()
		{
			// The raw field is set and the mesh rebuilt by hand, because no property setter exists
			// for the flag.
			showSlices = true;

			UpdateQuad();
		}

		[Verb]
		public void HideSlices()
		{
			showSlices = false;

			UpdateQuad();
		}


		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level belongs to an ancestor class, so the call goes to the base with the
			// level reduced by one.
			if (level != 0) base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			else
			{

				switch (token)
				{
					// Tokens 1 to 4 write fields directly and do not rebuild the mesh.
					case 1:
						this.horizontalBounds = (Vector2)value;
						break;

					case 2:
						this.verticalBounds = (Vector2)value;
						break;

					case 3:
						this.scale = (Vector2)value;
						break;

					case 4:
						this.showSlices = (bool)value;
						break;

					// Tokens 5 to 7 go through the properties, which call UpdateQuad when the
					// value changes.
					case 5:
						{
							this.HorizontalScaledBounds = (Vector2)value;
						}
						break;

					case 6:
						{
							this.VerticalScaledBounds = (Vector2)value;
						}
						break;

					case 7:
						{
							this.Scale = (Vector2)value;
						}
						break;

					// Any token without a case here, at level 0, throws.
					default:
						throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}

			switch (token)
			{
				case 1:
					return this.horizontalBounds;

				case 2:
					return this.verticalBounds;

				case 3:
					return this.scale;

				case 4:
					return this.showSlices;

				case 5:
					{
						return HorizontalScaledBounds;
					}

				case 6:
					{
						return VerticalScaledBounds;
					}

				case 7:
					{
						return Scale;
					}

				default:
					throw new FastAccessException(token);
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int aqm(FastTokenKey fastTokenKey, int level)
		{
			// The static method is Synchronized, so concurrent first calls build the table once
			// under the type lock.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(7)
				{
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "horizontalBounds")] = 1,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "verticalBounds")] = 2,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "scale")] = 3,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "showSlices")] = 4,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "HorizontalScaledBounds")] = 5,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "VerticalScaledBounds")] = 6,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.NineSliceSpriteComponent", "Scale")] = 7,
				};
			}

			int token;
			// A local hit keeps the level in bits 24 and up: "Scale" at level 0 gives 7. A miss
			// asks SpriteComponent.aqj one level higher, so "Size" becomes 17 | 1<<24 = 16777233.
			if (__FastAccessMap.TryGetValue(fastTokenKey, out token)) token |= level << 24;
			else token = SpriteComponent.aqj(fastTokenKey, level + 1);
			return token;
		}
	}
}
