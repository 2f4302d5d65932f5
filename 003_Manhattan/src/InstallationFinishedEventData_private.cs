/*
 * Wraps a pointer to native installation-finished event data and reads its fields through
 * functions exported by nativeengine.dll. The internal constructor hands in the pointer, and it is
 * kept in a single field. Every public query first checks that field against zero and throws if
 * the native memory is gone; otherwise it passes the field to the matching native function.
 * Dispose or the finalizer runs Dispose2, which calls the native destructor once and then zeroes
 * the field, so any query made after disposal throws instead of reaching freed memory. Pointer
 * results are wrapped in new AssetSet or Result objects, or returned as null when the native side
 * gives zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Manhattan
{
    internal class InstallationFinishedEventData_private : System.IDisposable, INativeReference
    {
        #region IDisposable support
        /// <summary>
        /// Set once Dispose2 has run, so a second Dispose or a later finalizer call cannot release
        /// the native object twice.
        /// </summary>
        private bool disposed = false;
        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get
            {
                return this.self;
            }
        }
        /// <summary>
        /// Native object address. Zero means it was never set or has already been released, and
        /// every query method treats zero as released.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationFinishedEventData_private_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationFinishedEventData_private_GetContext(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool InstallationFinishedEventData_private_IsCancelled(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool InstallationFinishedEventData_private_IsSucceeded(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool InstallationFinishedEventData_private_IsFailed(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationFinishedEventData_private_GetResult(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern CancellationReason InstallationFinishedEventData_private_GetCancellationReason(IntPtr self);
        /// <summary>
        /// Raised only on an explicit Dispose, before CloseHandle runs, so handlers still see a
        /// live native pointer. The finalizer path never raises it.
        /// </summary>
        protected event System.Action Disposing;
        internal InstallationFinishedEventData_private(IntPtr _self)
        {
            InitSelf(_self);
        }
        internal void InitSelf(IntPtr _self)
        {
            this.self = _self;
        }
        internal IntPtr GetCPlusPlusInstance()
        {
            return this.self;
        }
        private void CloseHandle()
        {
            // This guard makes the release a no-op when no pointer was stored or it was already
            // freed. Zeroing the field right after the destruct call stops a later call from
            // passing a stale address.
            if (this.self != System.IntPtr.Zero)
            {
                InstallationFinishedEventData_private_Destruct(this.self);
                this.self = System.IntPtr.Zero;
            }
        }
        void System.IDisposable.Dispose()
        {
            this.Dispose2(true);
            // Dispose2 has already freed the native object, so the finalizer would have nothing
            // left to do; removing it from the finalization queue avoids that extra work.
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases all unmanaged and managed resources.
        /// Calls <see cref="Dispose2"/>
        /// </summary>
        public void Dispose()
        {
            (this as System.IDisposable).Dispose();
        }
        /// <summary>
        /// Releases unmanaged resources and optionally releases managed resources.
        /// Disposes this object's unmanaged C++ memory.
        /// <param name="disposing">Set to <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!this.disposed)
            { // ensure idempotence
                if (disposing)
                {
                    if (this.Disposing != null)
                    {
                        this.Disposing();
                    }
                }
                this.CloseHandle();
                this.disposed = true;
            }
        }
        ~InstallationFinishedEventData_private()
        {
            // Runs on the finalizer thread with disposing false. The Disposing event is skipped
            // because other managed objects may already be finalized, but the native object is
            // still destroyed.
            Dispose2(false);
        }
        public Manhattan.AssetSet GetContext()
        {
            // Self reads the same field as this.self. Zero here means Dispose or the finalizer has
            // already released the native object.
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = InstallationFinishedEventData_private_GetContext(((INativeReference)this).Self);
            // A zero pointer from the native side means there is no context, so null is returned
            // instead of a wrapper around address zero.
            if (__result0 == System.IntPtr.Zero)
            {
                return null;
            }
            // Each call builds a new AssetSet around the returned address, so two calls give two
            // distinct wrapper objects.
            return new Manhattan.AssetSet(__result0);
        }
        /// <summary>
        /// IsCancelled, IsSucceeded and IsFailed are three separate native queries. The C# side
        /// does not check that exactly one of them is true.
        /// </summary>
        public bool IsCancelled()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool __result0 = false;
            __result0 = InstallationFinishedEventData_private_IsCancelled(((INativeReference)this).Self);
            return __result0;
        }
        public bool IsSucceeded()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool __result0 = false;
            __result0 = InstallationFinishedEventData_private_IsSucceeded(((INativeReference)this).Self);
            return __result0;
        }
        public bool IsFailed()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool __result0 = false;
            __result0 = InstallationFinishedEventData_private_IsFailed(((INativeReference)this).Self);
            return __result0;
        }
        public Manhattan.Result GetResult()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = InstallationFinishedEventData_private_GetResult(((INativeReference)this).Self);
            // Zero means there is no result object and maps to null. Callers must check for null
            // before using the Result.
            if (__result0 == System.IntPtr.Zero)
            {
                return null;
            }
            return new Manhattan.Result(__result0);
        }
        public Manhattan.CancellationReason GetCancellationReason()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            // First is only a placeholder; the native return value overwrites it before it is
            // returned.
            Manhattan.CancellationReason __result0 = Manhattan.CancellationReason.First;
            // The native function returns the enum directly, so the value is whatever integer the
            // native side gives, even one with no named CancellationReason member.
            __result0 = InstallationFinishedEventData_private_GetCancellationReason(((INativeReference)this).Self);
            return __result0;
        }
        #endregion
    }
}
