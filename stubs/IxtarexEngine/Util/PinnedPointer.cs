// Stand-in for the engine's Ixtarex.Util.PinnedPointer: pins an array while native code reads or fills it; the pointer is
// the address of its first element, freed on Dispose.
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
	public sealed class PinnedPointer : IDisposable
	{
		GCHandle handle;

		public PinnedPointer(Array array) { handle = GCHandle.Alloc(array, GCHandleType.Pinned); }

		public static explicit operator IntPtr(PinnedPointer pointer) => pointer.handle.AddrOfPinnedObject();

		public void Dispose()
		{
			if (handle.IsAllocated)
				handle.Free();
		}
	}
}
