// Stand-in for the engine's Ixtarex.Engine.ShadowMap: a world's shadow map, drawn only while active.
namespace Ixtarex.Engine
{
	public class ShadowMap
	{
		public bool Active { get; set; }
	}
}
