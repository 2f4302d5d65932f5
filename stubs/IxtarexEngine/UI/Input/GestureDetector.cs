// Stand-in for the engine's touch gesture detector (Ixtarex.Engine.UI.Input): keeps the target and the
// gesture settings; no touch device feeds it here, so Swipe and Tap are not raised.
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Input
{
	public class SwipeConfiguration
	{
		public float DisplacementMin { get; set; }
		public float DisplacementMax { get; set; }
		public float DurationMin { get; set; }
		public float DurationMax { get; set; }
		public float AngleRange { get; set; }
	}

	public class GestureConfiguration
	{
		public SwipeConfiguration Swipe { get; set; } = new SwipeConfiguration();
	}

	public class GestureEventArgs : EventArgs
	{
		public float Angle { get; set; }
		public float Distance { get; set; }
		/// <summary>Where the gesture started, in the target's space.</summary>
		public Vector2 LocalPos { get; set; }
	}

	public class GestureDetector
	{
		public DisplayObject Target { get; }
		public GestureConfiguration GestureConfiguration { get; } = new GestureConfiguration();
		public bool StopTouchEventsPropagation { get; set; } = true;

		public event EventHandler<GestureEventArgs> Swipe;
		public event EventHandler<GestureEventArgs> Tap;

		public GestureDetector(DisplayObject target)
		{
			Target = target;
		}

		/// <summary>Stops the detector: its listeners are dropped.</summary>
		public void Kill()
		{
			Swipe = null;
			Tap = null;
		}
	}
}
