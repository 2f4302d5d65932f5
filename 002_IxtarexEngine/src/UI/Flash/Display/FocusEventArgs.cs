/*
 * Event type that DispatchFocusIn and DispatchFocusOut pass up the display chain; it adds nothing
 * beyond the base bubbling and cancel flags.
 */
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Represents a focused event.
	/// </summary>
	public class FocusEventArgs : Ixtarex.Engine.UI.Flash.Events.Event
	{
		/// <summary>
		/// Focus events default to bubbling and not cancelable, unlike TouchEventArgs, which
		/// defaults cancelable to true.
		/// </summary>
		public FocusEventArgs(bool bubbles = true, bool cancelable = false)
			: base(bubbles, cancelable)
		{
		}
	}
}
