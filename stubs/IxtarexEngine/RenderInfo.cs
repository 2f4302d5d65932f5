// Stand-in for the engine's Ixtarex.Engine.RenderInfo: what a render pass hands to the components it draws.
namespace Ixtarex.Engine
{
	public class RenderInfo
	{
		public int Layer { get; set; }
		public CameraComponent Camera { get; set; }
		/// <summary>The size of the target drawn into, and whether menus are shown in this view.</summary>
		public int Width { get; set; } = RenderTarget.ScreenRenderTarget.Width;
		public int Height { get; set; } = RenderTarget.ScreenRenderTarget.Height;
		public bool MenuVisible { get; set; } = true;
		/// <summary>The native view being drawn.</summary>
		public System.IntPtr ViewId { get; set; }
	}

	/// <summary>Stand-in for the engine's Ixtarex.Engine.RenderTarget: a surface drawn into; the screen's size is set by the host.</summary>
	public class RenderTarget : System.IDisposable
	{
		public static RenderTarget ScreenRenderTarget { get; } = new RenderTarget { Width = 1280, Height = 720, IsScreenTarget = true };
		public int Width { get; set; }
		public int Height { get; set; }

		public RenderTarget() { }

		/// <summary>A target with a colour texture of the size and format, and a depth texture unless the format is None.</summary>
		public RenderTarget(int width, int height, PixelFormat format, DepthFormat depthFormat, RenderTargetOptions options)
		{
			Width = width;
			Height = height;
			ColorTexture = new Texture { Width = width, Height = height, Format = format };
			if (depthFormat != DepthFormat.None)
				DepthTexture = new Texture { Width = width, Height = height };
		}

		public bool IsScreenTarget { get; private set; }
		public Texture ColorTexture { get; private set; }
		/// <summary>All its colour textures (a plain target has the one).</summary>
		public System.Collections.Generic.IReadOnlyList<Texture> ColorTextures => ColorTexture != null ? new[] { ColorTexture } : new Texture[0];
		public Texture DepthTexture { get; private set; }
		public bool HasDepthTexture => DepthTexture != null;

		/// <summary>What the last copy into this target used (nothing is drawn).</summary>
		public Texture[] LastBlitSources { get; private set; }
		public Material LastBlitMaterial { get; private set; }
		public BlitTextureOptions LastBlitOptions { get; private set; }
		public Color ClearColor { get; private set; }
		public ClearBufferBit LastClearedBuffers { get; private set; }

		public void BlitTexture(Texture source, Material material, BlitTextureOptions options) => Blit(material, options, source);

		public void BlitTexture(Texture source, Texture source2, Material material, BlitTextureOptions options) => Blit(material, options, source, source2);

		public void BlitTexture(Texture source, Texture source2, Texture source3, Material material, BlitTextureOptions options) => Blit(material, options, source, source2, source3);

		static readonly System.Collections.Generic.List<(RenderTarget target, PixelFormat format, DepthFormat depth, RenderTargetOptions options)> pool =
			new System.Collections.Generic.List<(RenderTarget, PixelFormat, DepthFormat, RenderTargetOptions)>();

		/// <summary>A free pooled target of that size and formats (a new one when none is free); hand it back with ReleasePooledTarget.</summary>
		public static RenderTarget GetPooledTarget(int width, int height, PixelFormat format, DepthFormat depthFormat, RenderTargetOptions options)
		{
			lock (pool)
			{
				int i = pool.FindIndex(p => p.target.Width == width && p.target.Height == height && p.format == format && p.depth == depthFormat && p.options == options);
				if (i >= 0)
				{
					var target = pool[i].target;
					pool.RemoveAt(i);
					return target;
				}
			}
			return new RenderTarget(width, height, format, depthFormat, options) { pooledFormat = (format, depthFormat, options) };
		}

		public static void ReleasePooledTarget(RenderTarget target)
		{
			lock (pool)
				pool.Add((target, target.pooledFormat.format, target.pooledFormat.depth, target.pooledFormat.options));
		}

		(PixelFormat format, DepthFormat depth, RenderTargetOptions options) pooledFormat;

		void Blit(Material material, BlitTextureOptions options, params Texture[] sources)
		{
			LastBlitSources = sources;
			LastBlitMaterial = material;
			LastBlitOptions = options;
		}

		public void Clear(Color color, ClearBufferBit buffers)
		{
			ClearColor = color;
			LastClearedBuffers = buffers;
		}

		public void Dispose()
		{
			ColorTexture?.Dispose();
			DepthTexture?.Dispose();
		}
	}
}
