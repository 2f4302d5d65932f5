using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Reflection;

namespace SwfInterface
{
	public static class ShapeExt
	{
		/// <summary>
		/// Reads the non-public ShapeDef property by reflection; the result is null when the value
		/// is not a ShapeCharacterDefinition.
		/// </summary>
		public static ShapeCharacterDefinition GetShapeDef(this Shape shape)
		{
			// Get the value of the internal property "ShapeDef" of a Shape
			PropertyInfo prop = shape.GetType().GetProperty("ShapeDef", BindingFlags.NonPublic | BindingFlags.Instance);
			return prop.GetValue(shape) as ShapeCharacterDefinition;
		}
	}
}
