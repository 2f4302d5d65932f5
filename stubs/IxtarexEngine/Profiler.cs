// Stand-in for the engine's Ixtarex.Engine.Profiler: named profiler events (recorded as names; nothing is timed).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public static class Profiler
	{
		public struct EventType
		{
			public EventType(string name) { Name = name; }
			public string Name { get; }
		}

		static readonly Dictionary<string, IntPtr> nativeEvents = new Dictionary<string, IntPtr>();

		public static EventType GetEventType(string name) => new EventType(name);

		/// <summary>A native copy of the event's name, made once a name.</summary>
		public static IntPtr CreateNativeProfilerEvent(string name)
		{
			lock (nativeEvents)
			{
				if (!nativeEvents.TryGetValue(name, out var p))
					nativeEvents[name] = p = Marshal.StringToHGlobalAnsi(name);
				return p;
			}
		}
	}
}
