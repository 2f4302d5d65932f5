// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Media.WorldDisplay: a container that shows 3D content
// (effects, models) inside the Flash UI through its own camera settings. Nothing is rendered; the
// camera settings are kept.
namespace Ixtarex.Engine.UI.Flash.Media
{
	public class WorldDisplay : Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer
	{
		/// <summary>Orthographic projection when true, perspective when false.</summary>
		public bool Ortho { get; set; } = true;
		public float NearPlane { get; set; } = 1;
		public float FarPlane { get; set; } = 1000;
	}
}
