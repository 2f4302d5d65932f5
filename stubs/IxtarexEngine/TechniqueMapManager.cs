// Stand-in for the engine's Ixtarex.Engine.TechniqueMapManager: the name of the technique map a world's materials are
// drawn with (null: each material's own technique).
namespace Ixtarex.Engine
{
	public class TechniqueMapManager
	{
		public string Current { get; set; }
	}
}
