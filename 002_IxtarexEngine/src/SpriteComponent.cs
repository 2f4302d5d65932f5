/*
 * Renders a textured, tinted rectangle centred on its GameObject's origin, which can be turned on
 * every render to face the active camera. Property setters send changes down three rebuild paths.
 * UpdateTexture reloads the texture. UpdateMaterial loads a new material and then calls UpdateQuad
 * with the replaced one. UpdateQuad rebuilds the two-triangle mesh on the render context. OnCreate
 * fills in a missing texture or material, and OnDestroy disposes both. OnRender pushes the texture
 * and flare factor into the material and picks the culling mode. Derived components override
 * UpdateQuad(Material) to build other geometry, and the IFastAccess members expose fields and
 * properties by numbered token.
 */
namespace Ixtarex.Engine
{
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using glitch.scene;
	using UI.Flash.Geom;
	using Ixtarex.Templates;
	using Ixtarex.Util;

	/// <summary>
	/// A sprite component, used to render a graphical sprite with blend options, coordinates, and other settings. Is
	/// capable of showing a sprite from a texture atlas, which will allow a project to batch all related sprites into
	/// one texture for performance gains.
	/// </summary>
	[Component("Graphics/Sprite", false), KeepInHeadlessMode(false)]
	public class SpriteComponent : MeshComponent, IFastAccess
	{
		/// <summary>
		/// Per-vertex layout shared with subclasses; the attributes mark each field as position,
		/// first texture set or first color.
		/// </summary>
		protected internal struct Vertex
		{
			[VertexPosition]
			public Vector3 Position;
			[VertexTexture(0)]
			public Vector2 Texture;
			[VertexColor(0)]
			public Color32 Color;
		}

		/// <summary>
		/// Token table for this class; aqj fills it on first use.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// World pose taken from the GameObject when the component is constructed.
		/// </summary>
		private Vector3 originalTranslation;
		/// <summary>
		/// Base of the camera-facing rotation in OnRender, and the rotation restored when
		/// FaceCamera is turned off.
		/// </summary>
		private Quaternion originalRotation;
		private Color32 color;
		private float opacity;
		private Vector2 size;
		private string textureName;
		private bool faceCamera;
		/// <summary>
		/// Defaults to the whole texture; UVOffset and UVScale read and write its Min and Size.
		/// </summary>
		private UI.Flash.Geom.Rectangle uvRegion = new UI.Flash.Geom.Rectangle(0.0f, 0.0f, 1.0f, 1.0f);

		/// <summary>
		/// The flare factor of the sprite, where 0 is no flare, and 1.0f is max flare.
		/// </summary>
		[Category("General")]
		public float FlareFactor { get; set; } = 1.0f;

		private bool depthTestEnabled = true;

		/// <summary>
		/// Names of the material parameters that OnRender sets; fast-access tokens 3 and 4 can
		/// change them.
		/// </summary>
		private string textureParameterName = "BaseColor";
		private string flareFactorParameterName = "FlareScale";

		/// <summary>
		/// The angle by which the sprite is rotated around its front axis when facing the camera.
		/// </summary>
		[Category("Orientation"), VisibleIf("FaceCamera")]
		public Angle Orientation { get; set; } = Angle.Zero;

		/// <summary>
		/// Chooses between sRGB and linear formats when UpdateTexture creates the texture.
		/// </summary>
		private bool useSrgb = true;
		/// <summary>
		/// The file name of the material to use for the sprite, which contains information on shaders and blending.
		/// </summary>
		protected string materialFilename = "Shaders/Engine/Sprite.bdae";

		/// <summary>
		/// Owned by the component: UpdateTexture disposes it before replacing it, and OnDestroy
		/// disposes it.
		/// </summary>
		protected Texture texture;
		/// <summary>
		/// Replaced by UpdateMaterial; the previous instance is disposed inside the next
		/// UpdateQuad.
		/// </summary>
		protected Material material;
		protected SpriteTechnique technique;

		public SpriteComponent()
		{
			this.size = Vector2.One;
			this.color = Color32.White;
			this.opacity = 1.0f;
			this.FlareFactor = 1.0f;
			this.faceCamera = true;
			// Reads the GameObject's world pose while the component is constructed; later
			// camera-facing rotations are built on top of originalRotation.
			this.originalTranslation = this.GameObject.WorldPosition;
			this.originalRotation = this.GameObject.WorldRotation;
		}

		/// <summary>
		/// Only missing resources are created, so a texture or material already assigned (for
		/// example through fast-access tokens 13 or 14) is kept.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			if (this.texture == null)
			{
				this.UpdateTexture();
			}

			if (this.material == null)
			{
				// UpdateMaterial ends by calling UpdateQuad, which builds the first mesh.
				this.UpdateMaterial();
			}
		}

		/// <summary>
		/// Both references are cleared so that a later OnCreate loads fresh ones.
		/// </summary>
		protected override void OnDestroy()
		{
			this.texture?.Dispose();
			this.texture = null;
			this.material?.Dispose();
			this.material = null;
		}

		/// <summary>
		/// The size of the sprite, in world units.
		/// </summary>
		[Category("General")]
		public Vector2 Size
		{
			get
			{
				return this.size;
			}
			set
			{
				// The mesh is rebuilt only on a real change; setting the same size costs nothing.
				if (this.size != value)
				{
					this.size = value;

					this.UpdateQuad();
				}
			}
		}

		/// <summary>
		/// The color of the sprite, used as a multiplier of the texture color.
		/// </summary>
		[Category("General")]
		public Color32 Color
		{
			get
			{
				return this.color;
			}
			set
			{
				if (!this.color.Equals(value))
				{
					this.color = value;

					this.UpdateQuad();
				}
			}
		}

		/// <summary>
		/// The file name of the texture to use.
		/// </summary>
		[Category("Texture"), FileName("Texture", "*.tga;*.png")]
		public string TextureName
		{
			get
			{
				return this.textureName;
			}
			set
			{
				if (this.textureName != value)
				{
					this.textureName = value;

					// Before creation only the name is stored; OnCreate loads it because texture
					// is still null.
					if (this.Created)
					{
						this.UpdateTexture();
					}
				}
			}
		}

		/// <summary>
		/// Whether to use SRGB colorspace.
		/// </summary>
		[Description("Creates the texture with SRGB format")]
		public bool UseSRGB
		{
			get
			{
				return useSrgb;
			}
			set
			{
				if (useSrgb != value)
				{
					useSrgb = value;
					if (Created)
					{
						UpdateTexture();
					}
				}
			}
		}

		/// <summary>
		/// The opacity of the sprite, where 1.0f is opaque and 0.0f is invisible.
		/// </summary>
		[Category("General")]
		public float Opacity
		{
			get
			{
				return this.opacity;
			}
			set
			{
				if (this.opacity != value)
				{
					this.opacity = value;

					this.UpdateQuad();
				}
			}
		}

		/// <summary>
		/// Whether to always face the camera.
		/// </summary>
		[Category("Orientation")]
		public bool FaceCamera
		{
			get
			{
				return this.faceCamera;
			}
			set
			{
				if (this.faceCamera != value)
				{
					this.faceCamera = value;

					// Only switching facing off restores the rotation; switching it on waits for
					// the next OnRender.
					if (!this.faceCamera)
					{
						this.GameObject.WorldRotation = this.originalRotation;
					}
				}
			}
		}


		/// <summary>
		/// Whether to center the orientation of the sprite.
		/// </summary>
		[Category("Orientation"), VisibleIf("FaceCamera")]
		public bool CenterOriented { get; set; }

		/// <summary>
		/// The region of the texture mapped onto the sprite, in texture coordinates.
		/// </summary>
		[Category("Texture")]
		public UI.Flash.Geom.Rectangle UVRegion
		{
			get
			{
				return uvRegion;
			}
			set
			{
				if (value != uvRegion)
				{
					uvRegion = value;

					UpdateQuad();
				}
			}
		}

		/// <summary>
		/// Offset on the UV coordinates.
		/// </summary>
		[TemplateIgnore(true), Browsable(false)]
		public Vector2 UVOffset
		{
			get
			{
				// UVOffset is the region's Min corner, and UVScale below is its Size.
				return UVRegion.Min;
			}
			set
			{
				if (value != UVRegion.Min)
				{
					uvRegion.Min = value;
					UpdateQuad();
				}
			}
		}

		/// <summary>
		/// Scale on the UV coordinates.
		/// </summary>
		[TemplateIgnore(true), Browsable(false)]
		public Vector2 UVScale
		{
			get
			{
				return UVRegion.Size;
			}
			set
			{
				if (value != UVRegion.Size)
				{
					uvRegion.Size = value;
					UpdateQuad();
				}
			}
		}

		/// <summary>
		/// Whether to use the depth test for the sprite.
		/// </summary>
		[Category("Material")]
		public bool DepthTestEnabled
		{
			get
			{
				return this.depthTestEnabled;
			}
			set
			{
				// Any depth-test change reloads the whole material file, not just the flag.
				if (this.depthTestEnabled != value)
				{
					this.depthTestEnabled = value;

					this.UpdateMaterial();
				}
			}
		}

		/// <summary>
		/// The blend technique to use for rendering.
		/// </summary>
		[Category("Material")]
		public SpriteTechnique Technique
		{
			get
			{
				return this.technique;
			}
			set
			{
				if (this.technique != value)
				{
					this.technique = value;

					this.UpdateMaterial();
				}
			}
		}

		/// <summary>
		/// Updates the quad on which to render the sprite.
		/// </summary>
		protected void UpdateQuad()
		{
			// Nothing was replaced, so there is no material to dispose.
			this.UpdateQuad(null);
		}

		/// <summary>
		/// Updates the quad on which to render the sprite.
		/// </summary>
		/// <param name="oldMaterial">
		/// The material which was used before, which should be destroyed once done with it.
		/// </param>
		protected virtual void UpdateQuad(Material oldMaterial)
		{
			// Snapshot of the settings so the render-context lambda does not read the component's
			// properties later.
			float opacity = this.Opacity;
			Color32 color = this.Color;
			UI.Flash.Geom.Rectangle uvRegion = this.UVRegion;
			Vector2 size = this.Size;
			Material mat = this.material;

			GameApplication.Instance.RenderContext.Run(() =>
			{
				// The replaced material is disposed within the same render-context call that
				// clears and rebuilds the parts.
				oldMaterial?.Dispose();
				this.ClearParts();

				MeshPart<Vertex> part = this.AddPart<Vertex>(PrimitiveType.TriangleList, 6, 0, mat);

				// The tint is scaled by opacity through the float Color type, so an opacity of 0.5
				// halves the values passed back to Color32.
				Color32 actualColor = (color.ToColor() * opacity).ToColor32();
				Vector2 uvMin = uvRegion.Min;
				Vector2 uvMax = uvRegion.Max;
				// Example: Size (2,1) gives corners at x ±1 and y ±0.5.
				Vector2 halfSize = size * 0.5f;

				// Triangles (+x,+y),(−x,+y),(−x,−y) and (−x,−y),(+x,−y),(+x,+y); the +Y edge takes
				// uvMin.Y, so the top of the region maps to the top of the quad.
				part.SetVertices(new[]
				{
					new Vertex
					{
						Position = new Vector3(halfSize.X, halfSize.Y, 0),
						Texture = new Vector2(uvMax.X, uvMin.Y),
						Color = actualColor
					},

					new Vertex
					{
						Position = new Vector3(-halfSize.X, halfSize.Y, 0),
						Texture = new Vector2(uvMin.X, uvMin.Y),
						Color = actualColor
					},

					new Vertex
					{
						Position = new Vector3(-halfSize.X, -halfSize.Y, 0),
						Texture = new Vector2(uvMin.X, uvMax.Y),
						Color = actualColor
					},

					new Vertex
					{
						Position = new Vector3(-halfSize.X, -halfSize.Y, 0),
						Texture = new Vector2(uvMin.X, uvMax.Y),
						Color = actualColor
					},

					new Vertex
					{
						Position = new Vector3(halfSize.X, -halfSize.Y, 0),
						Texture = new Vector2(uvMax.X, uvMax.Y),
						Color = actualColor
					},

					new Vertex
					{
						Position = new Vector3(halfSize.X, halfSize.Y, 0),
						Texture = new Vector2(uvMax.X, uvMin.Y),
						Color = actualColor
					}
				});

				// Two triangles cover the six vertices.
				part.PrimitiveCount = 2;
			}, SynchronizationContextRunOption.Send);
		}

		/// <summary>
		/// Updates the sprite texture.
		/// </summary>
		protected void UpdateTexture()
		{
			// The old texture is disposed before every reload, including loads that fall back.
			if (this.texture != null)
			{
				this.texture.Dispose();
			}

			// With no name, a solid white texture is used so that Color alone decides the sprite's
			// color.
			if (string.IsNullOrEmpty(this.textureName))
			{
				this.texture = Texture2D.FromSolidColor(Ixtarex.Engine.Color.White, UseSRGB ? PixelFormat.R8G8B8A8UNormSRGB : PixelFormat.R8G8B8A8UNorm);
				return;
			}

			try
			{
				// With sRGB on the texture is created with the SRGB option; otherwise
				// DiscardFromSystemMemory is used instead.
				this.texture = Texture.FromFile(this.textureName, UseSRGB ? Texture.CreateOptions.SRGB : Texture.CreateOptions.DiscardFromSystemMemory);

				// Clamping applies only to textures loaded from a file, not to the white fallback.
				this.texture.WrapMode = TextureWrap.Clamp;
			}
			catch
			{
				// Any load exception falls back to the same white texture, so a bad file name does
				// not leave texture null.
				this.texture = Texture2D.FromSolidColor(Ixtarex.Engine.Color.White, UseSRGB ? PixelFormat.R8G8B8A8UNormSRGB : PixelFormat.R8G8B8A8UNorm);
			}
		}

		/// <summary>
		/// Updates the sprite material.
		/// </summary>
		protected void UpdateMaterial()
		{
			// Held so that UpdateQuad can dispose it after the new material is in place.
			Material oldMaterial = this.material;

			// A new material is loaded from materialFilename on each call; settings made on the
			// old instance are not carried over.
			this.material = Material.FromFile(this.materialFilename, "");
			// There is no default case: any other technique value keeps the technique the material
			// file starts with.
			switch (this.technique)
			{
				case SpriteTechnique.AlphaBlend:
					this.material.CurrentTechnique = "Alpha";
					break;
				case SpriteTechnique.Additive:
					this.material.CurrentTechnique = "Additive";
					break;
				case SpriteTechnique.Opaque:
					this.material.CurrentTechnique = "Opaque";
					break;
				case SpriteTechnique.Premultiplied:
					this.material.CurrentTechnique = "Premultiplied";
					break;
			}

			// Applied after loading because the file's own setting would otherwise stand.
			this.material.DepthTestEnabled = this.depthTestEnabled;

			// The mesh parts reference the material, so they are rebuilt with the new one and the
			// old one is handed over for disposal.
			this.UpdateQuad(oldMaterial);
		}

		private bool IsMaterialTransparent()
		{
			// Every technique except Opaque counts as transparent for culling.
			return this.technique != SpriteTechnique.Opaque;
		}

		public override void OnRender(RenderInfo renderInfo)
		{
			// Both parameters are pushed on every render, so a texture swapped by UpdateTexture
			// takes effect without a material rebuild.
			this.material?.GetParameter(this.flareFactorParameterName).SetValue(this.FlareFactor);
			this.material?.GetParameter(this.textureParameterName).SetValue(this.texture);

			CameraComponent camera = renderInfo.Camera;

			// Facing needs a camera; without one the rotation is left as it is.
			if (this.FaceCamera && camera != null)
			{
				Quaternion rotation = Quaternion.FromAngleAxis(Orientation, Vector3.Front);
				// CenterOriented adds a roll from the sprite's direction around the camera: a
				// sprite to the camera's right gives phi 0 and no extra roll, and one straight
				// above gives phi 90° and a −90° roll.
				if (CenterOriented)
				{
					Vector3 x = this.GameObject.WorldPosition - camera.GameObject.WorldPosition;
					float d = x.Dot(camera.GameObject.Right);
					Angle phi = GameMath.Atan2(x.Dot(camera.GameObject.Up), d);
					rotation *= Quaternion.FromAngleAxis(-phi, Vector3.Front);
				}
				// Order matters: the original rotation, then the camera's rotation, then the
				// Orientation roll about Vector3.Front.
				this.GameObject.WorldRotation = this.originalRotation * camera.GameObject.WorldRotation * rotation;
			}

			// A transparent sprite at exactly zero opacity is culled every time; an opaque one at
			// zero opacity still draws.
			if (this.IsMaterialTransparent() && this.Opacity == 0)
			{
				this.SetAutomaticCulling(E_CULLING_TYPE.EAC_ALWAYS_FAIL);
			}
			else
			{
				this.SetAutomaticCulling(E_CULLING_TYPE.EAC_FRUSTUM_BOX);
			}
		}


		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Nonzero levels are passed to the base class with the level reduced by one, matching
			// the level that aqj encoded.
			if (level != 0) base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			else
			{
				switch (token)
				{
					// Tokens 1 to 16 assign fields directly with no rebuild, reload or dispose.
					case 1:
						this.uvRegion = (UI.Flash.Geom.Rectangle)value;
						break;

					case 2:
						this.depthTestEnabled = (bool)value;
						break;

					case 3:
						this.textureParameterName = (string)value;
						break;

					case 4:
						this.flareFactorParameterName = (string)value;
						break;

					case 5:
						this.originalTranslation = (Vector3)value;
						break;

					case 6:
						this.originalRotation = (Quaternion)value;
						break;

					case 7:
						this.color = (Color32)value;
						break;

					case 8:
						this.opacity = (float)value;
						break;

					case 9:
						this.size = (Vector2)value;
						break;

					case 10:
						this.textureName = (string)value;
						break;

					case 11:
						this.useSrgb = (bool)value;
						break;

					case 12:
						this.faceCamera = (bool)value;
						break;

					// Tokens 13 and 14 replace the texture and material references outright; no
					// Dispose is called here.
					case 13:
						this.texture = (Texture)value;
						break;

					case 14:
						this.material = (Material)value;
						break;

					case 15:
						this.technique = (SpriteTechnique)value;
						break;

					case 16:
						this.materialFilename = (string)value;
						break;

					// Tokens 17 to 30 go through the properties, so each one triggers the same
					// rebuild as a normal assignment.
					case 17:
						{
							Size = (Vector2)value;
						}
						break;

					case 18:
						{
							this.Color = (Color32)value;
						}
						break;

					case 19:
						{
							TextureName = (string)value;
						}
						break;

					case 20:
						{
							UseSRGB = (bool)value;
						}
						break;

					case 21:
						{
							Opacity = (float)value;
						}
						break;

					case 22:
						{
							FaceCamera = (bool)value;
						}
						break;

					case 23:
						{
							this.Orientation = (Angle)value;
						}
						break;

					case 24:
						{
							this.CenterOriented = (bool)value;
						}
						break;

					case 25:
						{
							UVRegion = (UI.Flash.Geom.Rectangle)value;
						}
						break;

					case 26:
						{
							UVOffset = (Vector2)value;
						}
						break;

					case 27:
						{
							UVScale = (Vector2)value;
						}
						break;

					case 28:
						{
							this.FlareFactor = (float)value;
						}
						break;

					case 29:
						{
							this.DepthTestEnabled = (bool)value;
						}
						break;

					case 30:
						{
							Technique = (SpriteTechnique)value;
						}
						break;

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

			// Getter tokens mirror the setter numbering: 1 to 16 are fields and 17 to 30 are
			// properties.
			switch (token)
			{
				case 1:
					return this.uvRegion;

				case 2:
					return this.depthTestEnabled;

				case 3:
					return this.textureParameterName;

				case 4:
					return this.flareFactorParameterName;

				case 5:
					return this.originalTranslation;

				case 6:
					return this.originalRotation;

				case 7:
					return this.color;

				case 8:
					return this.opacity;

				case 9:
					return this.size;

				case 10:
					return this.textureName;

				case 11:
					return this.useSrgb;

				case 12:
					return this.faceCamera;

				case 13:
					return this.texture;

				case 14:
					return this.material;

				case 15:
					return this.technique;

				case 16:
					return this.materialFilename;

				case 17:
					{
						return Size;
					}

				case 18:
					{
						return this.Color;
					}

				case 19:
					{
						return TextureName;
					}

				case 20:
					{
						return UseSRGB;
					}

				case 21:
					{
						return Opacity;
					}

				case 22:
					{
						return FaceCamera;
					}

				case 23:
					{
						return this.Orientation;
					}

				case 24:
					{
						return this.CenterOriented;
					}

				case 25:
					{
						return UVRegion;
					}

				case 26:
					{
						return UVOffset;
					}

				case 27:
					{
						return UVScale;
					}

				case 28:
					{
						return this.FlareFactor;
					}

				case 29:
					{
						return this.DepthTestEnabled;
					}

				case 30:
					{
						return Technique;
					}
				default:
					throw new FastAccessException(token);
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int aqj(FastTokenKey fastTokenKey, int level)
		{
			// Synchronized static method, so the table is built once even with concurrent first
			// calls.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(30)
				{
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "uvRegion")] = 1,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "depthTestEnabled")] = 2,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "textureParameterName")] = 3,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "flareFactorParameterName")] = 4,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "originalTranslation")] = 5,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "originalRotation")] = 6,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "color")] = 7,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "opacity")] = 8,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "size")] = 9,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "textureName")] = 10,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "useSrgb")] = 11,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "faceCamera")] = 12,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "texture")] = 13,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "material")] = 14,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "technique")] = 15,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "materialFilename")] = 16,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "Size")] = 17,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "Color")] = 18,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "TextureName")] = 19,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "UseSRGB")] = 20,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "Opacity")] = 21,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "FaceCamera")] = 22,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "Orientation")] = 23,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "CenterOriented")] = 24,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "UVRegion")] = 25,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "UVOffset")] = 26,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "UVScale")] = 27,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "FlareFactor")] = 28,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "DepthTestEnabled")] = 29,
					[new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.SpriteComponent", "Technique")] = 30,
				};
			}

			int token;
			// A hit ORs the level into bits 24 and up: "Size" here at level 0 gives 17, and
			// reached from the subclass at level 1 it gives 16777233. A miss goes to
			// MeshComponent.alc with level plus one.
			if (__FastAccessMap.TryGetValue(fastTokenKey, out token)) token |= level << 24;
			else token = MeshComponent.alc(fastTokenKey, level + 1);
			return token;
		}
	}
}
