// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.Sprite: a container that can also draw.
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Sprite : DisplayObjectContainer
	{
		Graphics graphics;

		public Graphics Graphics { get { return graphics ?? (graphics = new Graphics(this)); } }

		public override Rectangle UpdateLocalBounds()
		{
			Rectangle drawn = graphics == null ? Rectangle.Invalid : graphics.Bounds;
			if (!drawn.IsValid)
				return base.UpdateLocalBounds();
			return NumChildren == 0 ? drawn : drawn.Union(base.UpdateLocalBounds());
		}

		public override void Dispose()
		{
			base.Dispose();
			graphics?.Dispose();
		}
	}
}
