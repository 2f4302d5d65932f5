// Stand-in for the engine's Ixtarex.Engine.UI.Flash.ShapeCharacterDefinition (a shape read from a SWF file).
namespace Ixtarex.Engine.UI.Flash
{
	public class ShapeCharacterDefinition
	{
		public int ID { get; set; }
	}
}
