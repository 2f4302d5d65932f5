// Stand-in for the engine's Ixtarex.Engine.PassThroughPostProcess: a post-process that copies its source into its target
// unchanged, with the pass-through material.
namespace Ixtarex.Engine
{
	public class PassThroughPostProcess : PostProcessComponent
	{
		public PassThroughPostProcess() : base("PostProcess/PassThrough.bdae")
		{
		}
	}
}
