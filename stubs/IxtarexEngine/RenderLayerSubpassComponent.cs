// Stand-in for the engine's render-layer subpass (Ixtarex.Engine.RenderLayerSubpassComponent): a component that wraps the drawing of
// one render layer in a pass of its own; the pass's state is handed to BeginPass.
namespace Ixtarex.Engine
{
	public abstract class RenderLayerSubpassComponent : Component
	{
		public int RenderLayer { get; set; }

		public bool InPass { get; private set; }

		protected virtual void BeginPass(GraphicsSystem.RenderPassState state) { InPass = true; }

		protected virtual void EndPass() { InPass = false; }
	}
}
