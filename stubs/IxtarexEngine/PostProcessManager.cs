// Stand-in for the engine's Ixtarex.Engine.PostProcessManager: settings shared by the post-process passes.
namespace Ixtarex.Engine
{
	public static class PostProcessManager
	{
		/// <summary>The pixel format of the targets that post-process passes draw into.</summary>
		public static PixelFormat RenderTargetPixelFormat { get; set; } = PixelFormat.R8G8B8A8UNorm;

		/// <summary>The size of those targets against the screen's.</summary>
		public static float RenderTargetSizeScale { get; set; } = 1f;

		public static AntialiasingSetting RenderTargetAntialiasingSetting { get; set; } = AntialiasingSetting.off;
	}
}
