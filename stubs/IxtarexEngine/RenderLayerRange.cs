// Stand-in for the engine's render layer range of a world (Ixtarex.Engine): the last layer drawn so far.
namespace Ixtarex.Engine
{
	public class RenderLayerRange
	{
		public int Last { get; internal set; }
	}
}
