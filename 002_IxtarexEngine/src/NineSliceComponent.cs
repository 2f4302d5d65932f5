/*
 * Builds a nine-slice sprite mesh. The quad is cut into a 3x3 grid, so the corner cells keep their
 * border size while the edge and centre cells stretch with the sprite Size. Each slicing setter
 * calls UpdateQuad only when its value changes. UpdateQuad turns the borders into UV fractions
 * (GetUVBorders) and then into mesh units (GetBordersFromUV). On the render context it then builds
 * grid coordinates with MakePositions and MakeUVPositions and fills 54 vertices through
 * Make2DQuad. ShowGeometry and HideGeometry switch on and off a debug colouring and an extra line
 * mesh.
 */
using System;
using System.ComponentModel;

using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    using Mesh = MeshPart<SpriteComponent.Vertex>; 
    
    [Component("Graphics/NineSliceSprite")]
    [KeepInHeadlessMode(false)]
    public class NineSliceComponent : SpriteComponent
    {
        /// <summary>
        /// Starts at (1, 1) from the constructor and is then written from the owning GameObject's
        /// local scale on each render.
        /// </summary>
        private Vector2 scale;
        private bool showGeometry;

        private Borders borders;

        /// <summary>
        /// By default the borders are read as UV fractions, placed inside the sprite rectangle
        /// (Padding), and scaled with the Min rule in GetBordersFromUV.
        /// </summary>
        private SpriteBordersNormalization bordersNormalizationMode = SpriteBordersNormalization.Min;
        private SpriteBordersType bordersType = SpriteBordersType.Padding;
        private SpriteBordersFormat bordersFormat = SpriteBordersFormat.UV;

        public NineSliceComponent()
        {
            this.scale = new Vector2(1f, 1f);
        }

        /// <summary>
        /// The setter rebuilds the mesh only when the value differs, so an unchanged scale costs no
        /// rebuild on each frame.
        /// </summary>
        private Vector2 Scale
        {
            get { return this.scale; }
            set
            {
                if (this.scale != value)
                {
                    this.scale = value;
                    this.UpdateQuad();
                }
            }
        }

        /// <summary>
        /// Like the other slicing properties, assigning the current value does nothing; any other
        /// value triggers an immediate mesh rebuild.
        /// </summary>
        [Category("Sprite Slicing")]
        public SpriteBordersNormalization BordersNormalizationMode
        {
            get { return this.bordersNormalizationMode; }
            set
            {
                if (this.bordersNormalizationMode != value)
                {
                    this.bordersNormalizationMode = value;
                    this.UpdateQuad();
                }
            }
        }

        [Category("Sprite Slicing")]
        public SpriteBordersType BordersType
        {
            get { return this.bordersType; }
            set
            {
                if (this.bordersType != value)
                {
                    this.bordersType = value;
                    this.UpdateQuad();
                }
            }
        }

        [Category("Sprite Slicing")]
        public SpriteBordersFormat BordersFormat
        {
            get { return this.bordersFormat; }
            set
            {
                if (this.bordersFormat != value)
                {
                    this.bordersFormat = value;
                    this.UpdateQuad();
                }
            }
        }

        [Category("Sprite Slicing")]
        public Borders Borders
        {
            get { return this.borders; }
            set
            {
                if (this.borders != value)
                {
                    this.borders = value;
                    this.UpdateQuad();
                }
            }
        }


        /// <summary>
        /// Returns the borders as fractions of the sprite's UV rectangle. In Pixel format each side
        /// is divided by the texture size scaled by UVScale: a 200-pixel-wide texture with
        /// UVScale.X 0.5 gives texW 100, so a Left of 10 becomes 0.1. A missing or zero-sized
        /// texture, or a format the switch does not handle, yields empty Borders.
        /// </summary>
        private Borders GetUVBorders()
        {
            switch (this.BordersFormat)
            {
                case SpriteBordersFormat.UV:
                    return this.Borders;
                case SpriteBordersFormat.Pixel:
                    {
                        float texW = this.UVScale.X * (this.texture?.Width ?? 0);
                        float texH = this.UVScale.Y * (this.texture?.Height ?? 0);
                        if (texW == 0 || texH == 0)
                        {
                            return new Borders();
                        }
                        else
                        {
                            return new Borders
                            {
                                Top = this.borders.Top / texH,
                                Left = this.borders.Left / texW,
                                Bottom = this.borders.Bottom / texH,
                                Right = this.borders.Right / texW
                            };
                        }
                    }
            }

            return new Borders();
        }

        /// <summary>
        /// Converts UV-fraction borders into mesh units by multiplying them with a factor pair
        /// taken from the texture aspect ratio W/H. For a 200x100 texture (ratio 2), Min gives 2
        /// and 1, Max gives 1 and 0.5, Average gives 1.5 and 0.75, and None gives 1 and 1. With no
        /// texture, or a zero dimension, the result is empty Borders.
        /// </summary>
        private Borders GetBordersFromUV(Borders uvBorders)
        {
            if (this.texture == null || this.texture.Width == 0 || this.texture.Height == 0)
            {
                return new Borders();
            }

            float texRatio = 1.0f * this.texture.Width / this.texture.Height;
            float qWidth;
            float qHeight;

            switch (bordersNormalizationMode)
            {
                case SpriteBordersNormalization.None:
                // Unknown enum values share the None branch and leave the borders unscaled.
                default:
                    qWidth = 1;
                    qHeight = 1;
                    break;

                case SpriteBordersNormalization.Max:
                    qWidth = System.Math.Min(1, texRatio);
                    qHeight = System.Math.Min(1, 1 / texRatio);
                    break;

                case SpriteBordersNormalization.Average:
                    qWidth = 0.5f * (System.Math.Max(1, texRatio) + System.Math.Min(1, texRatio));
                    qHeight = 0.5f * (System.Math.Max(1, 1 / texRatio) + System.Math.Min(1, 1 / texRatio));
                    break;

                case SpriteBordersNormalization.Min:
                     qWidth = System.Math.Max(1, texRatio);
                     qHeight = System.Math.Max(1, 1 / texRatio);
                     break;
            }

            return uvBorders * new Borders(qWidth, qHeight);
        }

        /// <summary>
        /// Settings are copied into locals before the delegate is queued, so the rebuild works on
        /// one snapshot. Inside the delegate the previous material is disposed and the old parts
        /// are cleared before new parts are added, so each rebuild replaces the mesh instead of
        /// adding to it.
        /// </summary>
        protected override void UpdateQuad(Material oldMaterial)
        {
            Color32 col = this.Color;
            Vector2 size = this.Size;
            Vector2 uvScale = this.UVScale;
            Vector2 uvOffset = this.UVOffset;
            Borders uvBorders = this.GetUVBorders();
            Borders meshBorders = GetBordersFromUV(uvBorders);
            Material mat = this.material;
            SpriteBordersType bordersType = this.BordersType;
            bool showGeom = this.showGeometry;

            GameApplication.Instance.RenderContext.Run(() =>
            {
                oldMaterial?.Dispose();
                this.ClearParts();

                // Opacity is multiplied into the vertex colour instead of being applied
                // separately.
                Color32 c = (col.ToColor() * this.Opacity).ToColor32();

                MakePositions(size, bordersType, ref meshBorders, out float[] xpos, out float[] ypos);
                MakeUVPositions(uvScale, uvOffset, ref uvBorders, out float[] xtex, out float[] ytex);

                // Six vertices (two triangles) for each of the nine cells. Cell (x, y) is written
                // at index x + y * 3, so the first three cells lie between the first two ypos
                // lines.
                Vertex[] vertices = new Vertex[6 * 9];

                Vertex min = new Vertex();
                Vertex max = new Vertex();

                for (int y = 0; y < 3; y++)
                {
                    for (int x = 0; x < 3; x++)
                    {
                        // Each cell spans grid lines x to x+1 and y to y+1 of the four coordinates
                        // per axis. min and max are reused across cells because every field read
                        // from them is overwritten first.
                        int nextX = x + 1;
                        int nextY = y + 1;

                        {
                            min.Position.X = xpos[x];
                            min.Position.Y = ypos[y];
                            min.Texture.X = xtex[x];
                            min.Texture.Y = ytex[y];
                        }

                        {
                            max.Position.X = xpos[nextX];
                            max.Position.Y = ypos[nextY];
                            max.Texture.X = xtex[nextX];
                            max.Texture.Y = ytex[nextY];
                        }

                        NineSliceComponent.Make2DQuad(showGeom, ref min, ref max, ref c, ref vertices, x + y * 3);
                    }
                }

                // triangles
                {
                    // A triangle list over all 54 vertices: 18 triangles, two per cell.
                    Mesh triangles = this.AddPart<Vertex>(PrimitiveType.TriangleList, 6 * 9, 0, mat);
                    triangles.SetVertices(vertices);
                    triangles.PrimitiveCount = 2 * 9;
                }

                // lines
                if (this.showGeometry)
                {
                    // Read as a line list, the same array pairs consecutive vertices into 27
                    // segments. For each cell these are the edge from (max x, max y) to (min x,
                    // max y), a zero-length segment at the min corner, and the edge from (max x,
                    // min y) to (max x, max y). The lines are drawn with no material.
                    Mesh lines = this.AddPart<Vertex>(PrimitiveType.LineList, 6 * 9, 0, null);
                    lines.SetVertices(vertices);
                    lines.PrimitiveCount = 3 * 9;
                }

            }, SynchronizationContextRunOption.Send);
        }

        /// <summary>
        /// Computes the four grid coordinates per axis, centred on the origin. With Padding the
        /// borders lie inside Size: Size.X 10, Left 2 and Right 3 give 0, 2, 7, 10, which become
        /// -5, -3, 2, 5 after subtracting half the size. Any other type puts the borders outside:
        /// -2, 0, 10, 13, which become -7, -5, 5, 8.
        /// </summary>
        private static void MakePositions(Vector2 size,
            SpriteBordersType bordersType,
            ref Borders meshBorders,
            out float[] xpos, out float[] ypos)
        {
            Vector2 halfSize = size * 0.5f;

            if (bordersType == SpriteBordersType.Padding)
            {
                xpos = new[] { 0, meshBorders.Left, size.X - meshBorders.Right, size.X };
                ypos = new[] { 0, meshBorders.Bottom, size.Y - meshBorders.Top, size.Y };
            }
            else
            {
                xpos = new[] { -meshBorders.Left, 0, size.X, size.X + meshBorders.Right };
                ypos = new[] { -meshBorders.Bottom, 0, size.Y, size.Y + meshBorders.Top };
            }

            for (int i = 0; i < 4; ++i)
            {
                xpos[i] -= halfSize.X;
                ypos[i] -= halfSize.Y;
            }
        }

        /// <summary>
        /// Maps the grid lines to 0..1 texture coordinates and then into the sprite's UV rectangle
        /// through scale and offset. The v values run from 1 down to 0 while ypos runs upward, so
        /// the bottom border samples v from 1 down to 1 - Bottom.
        /// </summary>
        private static void MakeUVPositions(
            Vector2 uvScale,
            Vector2 uvOffset,
            ref Borders uvBorders,
            out float[] xtex, out float[] ytex)
        {
            // bottom left is: (x,y) = (0 ,0)
            xtex = new[] { 0, uvBorders.Left, 1 - uvBorders.Right, 1 };
            ytex = new[] { 1, 1 - uvBorders.Bottom, uvBorders.Top, 0 };

            for (int i = 0; i < 4; ++i)
            {
                xtex[i] = xtex[i] * uvScale.X + uvOffset.X;
                ytex[i] = ytex[i] * uvScale.Y + uvOffset.Y;
            }
        }

        /// <summary>
        /// Writes one cell into vertices[index*6 .. index*6+5]. The first triangle covers the max
        /// corner, (min x, max y) and the min corner; the second covers the min corner, (max x, min
        /// y) and the max corner. With showGeometry each triangle gets a flat colour from index % 3
        /// and index / 3. For index 5 these are 2 and 1, so c0 = (170, 85, 128) and c1 = (85, 170,
        /// 127), which makes each cell and its diagonal split visible.
        /// </summary>
        private static void Make2DQuad(bool showGeometry, ref Vertex min, ref Vertex max, ref Color32 color, ref Vertex[] vertices, int index)
        {
            Vector3 p0 = min.Position;
            Vector3 p1 = max.Position;

            Vector2 t0 = min.Texture;
            Vector2 t1 = max.Texture;

            Color32 c0, c1;

            if (!showGeometry)
            {
                c0 = c1 = color;
            }
            else
            {
                int rowIndex = index % 3;
                int colIndex = index / 3;

                c0 = new Color32((byte)((rowIndex / 3.0f) * 255), (byte)((colIndex / 3.0f) * 255), 128, 255);
                c1 = new Color32((byte)(255 - c0.R), (byte)(255 - c0.G), (byte)(255 - c0.B), 255);
            }

            vertices[index * 6] = new Vertex
            {
                Position = new Vector3(p1.X, p1.Y, 0),
                Texture = new Vector2(t1.X, t1.Y),
                Color = c0
            };

            vertices[1 + index * 6] = new Vertex
            {
                Position = new Vector3(p0.X, p1.Y, 0),
                Texture = new Vector2(t0.X, t1.Y),
                Color = c0
            };

            vertices[2 + index * 6] = new Vertex
            {
                Position = new Vector3(p0.X, p0.Y, 0),
                Texture = new Vector2(t0.X, t0.Y),
                Color = c0
            };

            vertices[3 + index * 6] = new Vertex
            {
                Position = new Vector3(p0.X, p0.Y, 0),
                Texture = new Vector2(t0.X, t0.Y),
                Color = c1
            };

            vertices[4 + index * 6] = new Vertex
            {
                Position = new Vector3(p1.X, p0.Y, 0),
                Texture = new Vector2(t1.X, t0.Y),
                Color = c1
            };

            vertices[5 + index * 6] = new Vertex
            {
                Position = new Vector3(p1.X, p1.Y, 0),
                Texture = new Vector2(t1.X, t1.Y),
                Color = c1
            };
        }

        /// <summary>
        /// Copies Sizzle.YX of the local scale into Scale before the base render; the setter
        /// rebuilds only on change.
        /// </summary>
        public override void OnRender(RenderInfo renderInfo)
        {
            this.Scale = this.GameObject.LocalScale.Sizzle.YX;
            base.OnRender(renderInfo);
        }

        /// <summary>
        /// An invokable action; the debug colours and the line mesh take effect with the rebuild it
        /// triggers.
        /// </summary>
        [Verb]
        public void ShowGeometry()
        {
            this.showGeometry = true;
            this.UpdateQuad();
        }

        [Verb]
        public void HideGeometry()
        {
            this.showGeometry = false;
            this.UpdateQuad();
        }
    }
}
