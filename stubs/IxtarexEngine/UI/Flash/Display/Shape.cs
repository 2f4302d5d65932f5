// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.Shape: a drawing with no children.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Shape : DisplayObject
	{
		Graphics graphics;

		public Graphics Graphics { get { return graphics ?? (graphics = new Graphics(this)); } }

		/// <summary>The character the shape was built from; none, since no art is loaded.</summary>
		ShapeCharacterDefinition ShapeDef { get; set; }

		public override Rectangle UpdateLocalBounds()
		{
			return graphics == null || !graphics.Bounds.IsValid ? new Rectangle() : graphics.Bounds;
		}
	}
}
