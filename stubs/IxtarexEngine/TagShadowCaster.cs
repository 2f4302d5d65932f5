// Stand-in for the engine's shadow-caster tag (Ixtarex.Engine.TagShadowCaster): marks an object whose meshes cast shadows while the tag is enabled.
namespace Ixtarex.Engine
{
	public class TagShadowCaster : Component
	{
	}
}
