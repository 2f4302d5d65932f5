// Stand-in for the engine's Ixtarex.Engine.MemoryMonitor: the memory the process has allocated, in bytes.
using System;

namespace Ixtarex.Engine
{
	public static class MemoryMonitor
	{
		public static int GetTotalMemoryAllocated()
		{
			return (int)System.Math.Min(int.MaxValue, GC.GetTotalMemory(false));
		}
	}
}
