/*
 * Event payload holding one batch of received transmissions in a list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace LorsaRa {
	public class ReceivedTransmissionsEventArgs : EventArgs {
		public List<Transmission> Transmissions { get; set; } = new List<Transmission> ();
	}

}
