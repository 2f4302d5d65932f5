/*
 * Presents a native progress record from nativeengine.dll as read-only managed values: target and
 * current counts, a completion percentage and flag, and start, end and elapsed times. Its only
 * constructor is internal and takes an existing native pointer, so instances come from managed
 * code that already holds one. The numeric getters and the three internal ulong time methods each
 * throw NullReferenceException once the pointer is zero. The DateTime and TimeSpan properties
 * reach native code only through those internal methods, so they get the same guard. Disposal
 * releases the pointer once, either explicitly or from the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class Progress : IDisposable, INativeReference
    {
        #region PrivateCPlusPlusMethods
        /// <summary>
        /// Every import is Cdecl and takes the pointer held in self.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ProgressAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ProgressAdapter_GetTargetValue(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ProgressAdapter_GetCurrentValue(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ProgressAdapter_GetStartTime(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ProgressAdapter_GetEndTime(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double ProgressAdapter_GetPercentageComplete(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ProgressAdapter_ComputeElapsed(IntPtr self);
        /// <summary>
        /// U1 reads the native bool as one byte, and any nonzero value becomes true.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ProgressAdapter_GetIsComplete(IntPtr self);
        #endregion // PrivateCPlusPlusMethods

        #region PrivateMembers
        /// <summary>
        /// IntPtr.Zero marks a released record, and each accessor tests for it before calling
        /// native code.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self;
        /// <summary>
        /// Stops a second Dispose2 from running the release path again.
        /// </summary>
        private bool disposed = false;

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }
        #endregion // PrivateMembers

        #region DisposeManagedResources
        /// <summary>
        /// Invoked only on explicit disposal and before the pointer is released.
        /// </summary>
        protected event Action Disposing;
        #endregion // DisposeManagedResources

        #region PrivateConstructors
        /// <summary>
        /// Stores the pointer as given, with no zero check.
        /// </summary>
        internal Progress(IntPtr _self)
        {
            InitSelf(_self);
        }
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }
        #endregion // PrivateConstructors

        #region PrivateMethods
        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }
        /// <summary>
        /// Zeroing self after the destruct call makes later calls throw instead of reusing the
        /// pointer.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                ProgressAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        #endregion // PrivateMethods

        #region IDisposable
        /// <summary>
        /// Releases through the disposing path, then cancels finalization because nothing is left
        /// to free.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// The finalizer passes false, which skips the Disposing event and only releases the
        /// pointer.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    var handler = Disposing;
                    // A local copy of the event guards against a subscriber being removed between
                    // the null test and the call.
                    if (handler != null)
                    {
                        handler();
                    }
                }
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Reached only when Dispose was not called.
        /// </summary>
        ~Progress()
        {
            Dispose2(false);
        }
        #endregion // IDisposable

        #region InternalMethods
        #region GetStartTime
        /// <summary>
        /// Returns the raw native start time; StartTime interprets it as milliseconds since the
        /// Unix epoch.
        /// </summary>
        internal ulong GetStartTime()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
            {
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            ulong cPlusPlusReturn = 0;
            cPlusPlusReturn = ProgressAdapter_GetStartTime(((INativeReference)this).Self);
            return cPlusPlusReturn;
        }
        #endregion // GetStartTime
        #region GetEndTime
        internal ulong GetEndTime()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
            {
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            ulong cPlusPlusReturn = 0;
            cPlusPlusReturn = ProgressAdapter_GetEndTime(((INativeReference)this).Self);
            return cPlusPlusReturn;
        }
        #endregion // GetEndTime
        #region ComputeElapsed
        /// <summary>
        /// Returns the raw native elapsed count, which only the Elapsed property uses.
        /// </summary>
        internal ulong ComputeElapsed()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
            {
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            ulong cPlusPlusReturn = 0;
            cPlusPlusReturn = ProgressAdapter_ComputeElapsed(((INativeReference)this).Self);
            return cPlusPlusReturn;
        }
        #endregion // ComputeElapsed
        #endregion // InternalMethods

        #region Properties
        #region TargetValue
        /// <summary>
        /// Not cached: every read calls into native code.
        /// </summary>
        public ulong TargetValue
        {
            get
            {
                if (((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                return ProgressAdapter_GetTargetValue(((INativeReference)this).Self);
            }
        }
        #endregion // TargetValue
        #region CurrentValue
        public ulong CurrentValue
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                return ProgressAdapter_GetCurrentValue(((INativeReference)this).Self);
            }
        }
        #endregion // CurrentValue
        #region PercentageComplete
        /// <summary>
        /// Passes through the native double with no clamping or scaling here.
        /// </summary>
        public double PercentageComplete
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                return ProgressAdapter_GetPercentageComplete(((INativeReference)this).Self);
            }
        }
        #endregion // PercentageComplete
        #region IsComplete
        /// <summary>
        /// Read from native code rather than computed from CurrentValue and TargetValue.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                return ProgressAdapter_GetIsComplete(((INativeReference)this).Self);
            }
        }
        #endregion // IsComplete
        #region StartTime
        public DateTime StartTime
        {
            get
            {
                // The ulong is cast to long and read as Unix milliseconds, so 1000 gives
                // 1970-01-01 00:00:01. The result has Kind Unspecified but holds UTC clock time,
                // because the offset is zero. Values outside the range DateTimeOffset accepts
                // throw ArgumentOutOfRangeException.
                return DateTimeOffset.FromUnixTimeMilliseconds((long)GetStartTime()).DateTime;
            }
        }
        #endregion // StartTime
        #region EndTime
        public DateTime EndTime
        {
            get
            {
                // Uses the same millisecond conversion as StartTime, applied to the native end
                // time.
                return DateTimeOffset.FromUnixTimeMilliseconds((long)GetEndTime()).DateTime;
            }
        }
        #endregion // EndTime
        #region Elapsed
        /// <summary>
        /// Reads its value through ComputeElapsed, which carries the released-pointer guard.
        /// </summary>
        public TimeSpan Elapsed
        {
            get
            {
                ulong elapsedMS = ComputeElapsed();
                return TimeSpan.FromTicks((long)elapsedMS / 100);
            }
        }
        #endregion // Elapsed
        #endregion // Properties
    }
}
