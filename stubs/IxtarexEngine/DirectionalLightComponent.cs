// Stand-in for the engine's directional light (Ixtarex.Engine.DirectionalLightComponent): a light component that lights nothing here.
namespace Ixtarex.Engine
{
	public class DirectionalLightComponent : Component
	{
	}
}
