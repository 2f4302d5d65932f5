using System;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Represents a touch event.
	/// </summary>
	public class TouchEventArgs : Ixtarex.Engine.UI.Flash.Events.Event
	{
		public enum TouchType
		{
			BEGIN,
			MOVE,
			END,
			OUT,
			OVER,
			TAP,
			HOLD,
		}
		
		/// <summary>
		/// Touch type.
		/// </summary>
		public readonly TouchType Type;
		/// <summary>
		/// Touch ID.
		/// </summary>
		public readonly int TouchID;
		/// <summary>
		/// Whether or not use primary touch.
		/// </summary>
		public readonly bool PrimaryTouch;
		/// <summary>
		/// Local position, local to InteractiveObject.
		/// </summary>
		public readonly Vector2 LocalPos;
		/// <summary>
		/// Stage position, local to the Stage where the InteractiveObject object inside.
		/// The global position is determined by the Stage containing .
		/// </summary>
		public readonly Vector2 StagePos;
		/// <summary>
		/// Global position, x = [0.0, 1.0], y = [0.0, 1.0], global screen position.
		/// </summary>
		public Vector2 GlobalPos
		{
			// Falls back to StagePos when the target is not a DisplayObject or has no Stage, so
			// the result may then be in stage space rather than global space.
			get { return (Target as DisplayObject)?.Stage?.LocalToGlobal(StagePos) ?? StagePos; }
		}
		
		/// <summary>
		/// Positions default to zero vectors, so callers that omit them get a touch at the origin
		/// rather than an error.
		/// </summary>
		public TouchEventArgs(TouchType type, bool bubbles = true, bool cancelable = true, int touchID = 0, bool primaryTouch = false, Vector2 localPos = new Vector2(), Vector2 stagePos = new Vector2())
			: base(bubbles, cancelable)
		{
			Type = type;
			TouchID = touchID;
			PrimaryTouch = primaryTouch;
			LocalPos = localPos;
			StagePos = stagePos;
		}
	}
}
