/*
 * Keeps managed objects that are handed to native code as an IntPtr alive until every Retain is
 * matched by a Release. Entries live in one static list, and each call takes a lock on that list.
 * Retain finds an entry by reference-equal target and handle type, or allocates a new one. Either
 * way it returns the same pointer, so repeated retains of one object share one handle. Release and
 * GetObjectFromHandle look entries up by that pointer. The handle is freed only when the count
 * reaches zero.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Manhattan
{
	internal static class GCHandleReferenceCounter
	{
		private class HandleRef
		{
			public int ReferenceCount { get; internal set; }
			public GCHandle GCHandle { get; set; }
			public GCHandleType GCHandleType { get; internal set; }
			public System.IntPtr GCHandleIntPtr { get; internal set; }
		}

		private static HandleRef GetHandleRefFromObject(object obj, GCHandleType handleType)
		{
			// Linear search; object == here compares references, not Equals.
			return s_antiGarbageCollectorList.Find(iter => { return iter.GCHandle.Target == obj && iter.GCHandleType == handleType; });
		}

		private static HandleRef GetHandleRefFromHandle(System.IntPtr handle)
		{
			return s_antiGarbageCollectorList.Find(iter => { return iter.GCHandleIntPtr == handle; });
		}

		public static object GetObjectFromHandle(System.IntPtr handle)
		{
			lock (s_antiGarbageCollectorList)
			{
				HandleRef handleRef = GetHandleRefFromHandle(handle);
				if (handleRef != null)
				{
					return handleRef.GCHandle.Target;
				}
				else
				{
					// An unknown or already freed pointer yields null rather than throwing.
					return null;
				}
			}
		}

		public static object Release(System.IntPtr handle)
		{
			lock (s_antiGarbageCollectorList)
			{
				HandleRef handleRef = GetHandleRefFromHandle(handle);
				if (handleRef == null)
				{
					// Releasing a pointer that was never retained, or was already fully released,
					// throws.
					throw new System.NullReferenceException("Releasing a handle but the handle can't be found");
				}
				// The target is read before Free, because a freed GCHandle can no longer return
				// it.
				object o = handleRef.GCHandle.Target;

				// For example, two Retain calls give count 2. The first Release leaves 1, and the
				// second reaches 0, which removes the entry and frees the handle.
				if (--handleRef.ReferenceCount == 0)
				{
					s_antiGarbageCollectorList.Remove(handleRef);
					handleRef.GCHandle.Free();
				}

				return o;
			}
		}

		public static System.IntPtr Retain(object instance, GCHandleType handleType = GCHandleType.Normal, int amount = 1)
		{
			// Null gets IntPtr.Zero and no entry.
			if (instance == null)
			{
				return System.IntPtr.Zero;
			}

			lock (s_antiGarbageCollectorList)
			{
				HandleRef handleRef = GetHandleRefFromObject(instance, handleType);
				if (handleRef == null)
				{
					handleRef = new HandleRef();
					handleRef.ReferenceCount = amount;
					handleRef.GCHandle = GCHandle.Alloc(instance, handleType);
					handleRef.GCHandleType = handleType;
					handleRef.GCHandleIntPtr = GCHandle.ToIntPtr(handleRef.GCHandle);
					s_antiGarbageCollectorList.Add(handleRef);
				}
				else
				{
					// An existing entry only gains amount, and the caller receives the same
					// pointer as before.
					handleRef.ReferenceCount += amount;
				}
				return handleRef.GCHandleIntPtr;
			}
		}

		private static List<HandleRef> s_antiGarbageCollectorList = new List<HandleRef>();
	}
}
