// Stand-in for the engine's post-process contract (Ixtarex.Engine.IPostProcess): an effect drawn from a source target into a target,
// in a number of passes, after the given render layer.
namespace Ixtarex.Engine
{
	public interface IPostProcess
	{
		bool PostProcessEnabled { get; }
		int PostProcessPassCount { get; }
		string RenderLayer { get; }
		void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass);
	}
}
