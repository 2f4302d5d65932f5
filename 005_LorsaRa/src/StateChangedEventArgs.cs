/*
 * Event payload pairing the previous and new ClientServerInterface.State of one state change.
 */
using System;

namespace LorsaRa {
	public class StateChangedEventArgs : EventArgs {
		public ClientServerInterface.State PreviousState { get; set; }
		public ClientServerInterface.State NewState { get; set; }
	}

}
