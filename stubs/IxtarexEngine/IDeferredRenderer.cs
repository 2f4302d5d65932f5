// Stand-in for the engine's Ixtarex.Engine.IDeferredRenderer: marks the component that composes the deferred lighting
// pass (no deferred renderer runs here, so the contract holds no member).
namespace Ixtarex.Engine
{
	public interface IDeferredRenderer
	{
	}
}
