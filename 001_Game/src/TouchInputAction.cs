/*
 * Dispatch raises mCallback with the given event. The empty default delegate lets it run with no
 * subscribers.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
	public class TouchInputAction
	{
		public event Action<TouchEventArgs> mCallback = delegate {};

		public void Dispatch(TouchEventArgs touchEvent)
		{
			mCallback(touchEvent);
		}
	}
}
