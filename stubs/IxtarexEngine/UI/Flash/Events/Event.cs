// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Events namespace: the event record, its phase, and the
// delegate that picks a listener list off a dispatcher.
using System;

namespace Ixtarex.Engine.UI.Flash.Events
{
	public enum EventPhase
	{
		Capturing,
		Target,
		Bubbling,
	}

	/// <summary>Returns the listener list (an event's delegate) of the given dispatcher, or null.</summary>
	public delegate Delegate FunctionDelegate(EventDispatcher target);

	public class Event : EventArgs
	{
		public bool Bubbles { get; private set; }
		public bool Cancelable { get; private set; }
		public EventPhase Phase { get; set; }
		public object Target { get; set; }
		public object CurrentTarget { get; set; }
		/// <summary>Set once a listener stops the event; no later listener gets it.</summary>
		public bool Consumed { get; set; }

		public Event(bool bubbles = true, bool cancelable = true)
		{
			Bubbles = bubbles;
			Cancelable = cancelable;
		}

		public void StopPropagation() { Consumed = true; }
		public void StopImmediatePropaggation() { Consumed = true; }
	}
}
