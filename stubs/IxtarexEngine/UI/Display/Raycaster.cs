// Stand-in for the engine's Ixtarex.Engine.UI.Display raycasting: finds the display object that a touch
// ray meets. The default caster takes the ray's end as the screen point and asks the stage for the
// topmost touchable object there.
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Display
{
	[Flags]
	public enum SelectionFlags
	{
		None = 0,
		IgnoreMouseEnabled = 1,
	}

	public interface IRaycaster
	{
		void SetStage(Stage stage);
		DisplayObject Raycast(Stage stage, Line3 ray, SelectionFlags flags);
	}

	public class DefaultRaycaster : IRaycaster
	{
		public Stage Stage { get; private set; }

		public void SetStage(Stage stage)
		{
			Stage = stage;
		}

		public DisplayObject Raycast(Stage stage, Line3 ray, SelectionFlags flags)
		{
			return stage?.GetObjectUnderPoint(new Vector2(ray.End.X, ray.End.Y));
		}
	}
}
