// Stand-in for the engine's render-target options (Ixtarex.Engine): depth formats, creation flags, how a texture is copied into a
// target, texture filtering and which buffers a clear touches.
using System;

namespace Ixtarex.Engine
{
	public enum DepthFormat { None, Depth16, Depth32, DepthComponent16 }

	[Flags]
	public enum RenderTargetOptions { None = 0, NoBackBuffer = 1 }

	[Flags]
	public enum BlitTextureOptions
	{
		None = 0, ClearBuffers = 1, DepthClear = 2, DoNotClearRenderTarget = 4, KeepClearBits = 8, KeepClearColor = 16,
		MultiPassMaterial = 32, OnScreen = 64, ResetRenderTarget = 128, UseBlending = 256,
	}

	public enum TextureFilter { Linear, BilinearNoMip, Anisotropic, AnisotropicHQ, MinMagLinearContinueMipWrap }

	[Flags]
	public enum ClearBufferBit { Color = 1, Depth = 2, Stencil = 4 }
}
