// Stand-in for the engine's Ixtarex.Engine.RenderStats: the renderer's counts for the last frame. No
// renderer draws here, so they stay at zero until one sets them.
namespace Ixtarex.Engine
{
	public class RenderStats
	{
		public int FPS { get; set; }
		public int Triangles { get; set; }
		public int DrawCalls { get; set; }
	}
}
