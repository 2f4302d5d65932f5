/*
 * Keeps managed objects alive while native code holds them as IntPtr handles, with a reference
 * count for each object. Retain allocates a GCHandle on the first call for an object and only
 * raises the count on later calls, returning the same IntPtr each time. Release lowers the count
 * and frees the handle at zero. GetObjectFromHandle maps an IntPtr back to its object. All three
 * work under a lock on the single static list, and lookups are linear searches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LorsaRa
{
    internal static class GCHandleReferenceCounter
    {
        /// <summary>
        /// Each entry holds one live GCHandle, and the list also serves as the lock object for
        /// every public method.
        /// </summary>
        static List<HandleRef> s_antiGarbageCollectorList = new List<HandleRef>();


        class HandleRef
        {
            public int ReferenceCount { get; set; }
            public GCHandle GCHandle { get; set; }
            public IntPtr GCHandleIntPtr { get; set; }
        }

        static HandleRef GetHandleRefFromObject(object obj)
        {
            // Object == compares references, so two equal but distinct instances get separate
            // handles.
            var handleRef = s_antiGarbageCollectorList.Find(iter => iter.GCHandle.Target == obj);

            return handleRef;
        }

        static HandleRef GetHandleRefFromHandle(IntPtr handle)
        {
            var handleRef = s_antiGarbageCollectorList.Find(iter => iter.GCHandleIntPtr == handle);

            return handleRef;
        }


        public static object GetObjectFromHandle(IntPtr handle)
        {
            lock (s_antiGarbageCollectorList)
            {
                var handleRef = GetHandleRefFromHandle(handle);
                if (handleRef != null)
                    return handleRef.GCHandle.Target;
                else
                    return null;
            }

        }

        /// <summary>
        /// Example: after Retain(x) is called twice the count is 2; the first Release leaves the
        /// handle alive, and the second frees it and removes the entry. Both calls return x, and an
        /// unknown handle throws.
        /// </summary>
        public static object Release(IntPtr handle)
        {
            lock (s_antiGarbageCollectorList)
            {
                var handleRef = GetHandleRefFromHandle(handle);
                if (handleRef == null) { throw new System.NullReferenceException("Releasing a handle but the handle can't be found"); }

                // Target is read before Free because a freed GCHandle can no longer give its
                // target.
                var target = handleRef.GCHandle.Target;

                if (--handleRef.ReferenceCount == 0)
                {
                    s_antiGarbageCollectorList.Remove(handleRef);
                    handleRef.GCHandle.Free();
                }

                return (target);
            }
        }

        /// <summary>
        /// A null instance yields IntPtr.Zero and creates no entry. handleType applies only when
        /// the handle is first allocated, and later calls reuse the existing handle whatever type
        /// they pass.
        /// </summary>
        public static IntPtr Retain(object instance, GCHandleType handleType = GCHandleType.Normal, int amount = 1)
        {
            if (instance == null)
                return IntPtr.Zero;

            IntPtr retPtr;


            lock (s_antiGarbageCollectorList)
            {
                var handleRef = GetHandleRefFromObject(instance);

                if (handleRef == null)
                {
                    handleRef = new HandleRef()
                    {
                        ReferenceCount = amount,
                        GCHandle = GCHandle.Alloc(instance, handleType),
                    };
                    // The IntPtr form is cached so that Release and GetObjectFromHandle can match
                    // against it directly.
                    handleRef.GCHandleIntPtr = GCHandle.ToIntPtr(handleRef.GCHandle);
                    s_antiGarbageCollectorList.Add(handleRef);
                }
                else
                {
                    handleRef.ReferenceCount += amount;
                }
                retPtr = handleRef.GCHandleIntPtr;
            }

            return retPtr;
        }
    }
}
