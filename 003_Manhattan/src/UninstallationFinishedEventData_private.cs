/*
 * Wraps a pointer to native uninstallation-finished event data and reads its context, outcome
 * flags, result and cancellation reason through nativeengine.dll. Each public method refuses to
 * run once the stored pointer is zero, throwing NullReferenceException; otherwise it forwards the
 * pointer to its native function. Pointer results become new AssetSet or Result wrappers, or null
 * when the native side returns zero, while bools and the enum come back directly. Dispose or the
 * finalizer goes through Dispose2, which destroys the native object once and then zeroes the
 * pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Manhattan
{
    internal class UninstallationFinishedEventData_private : System.IDisposable, INativeReference
    {
        #region IDisposable support
        /// <summary>
        /// Makes Dispose2 run its body only once, so the native destructor is never called twice
        /// through this wrapper.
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
        /// Holds the native address. Zero marks it as not set or already destroyed, and every query
        /// checks for that first.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void UninstallationFinishedEventData_private_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr UninstallationFinishedEventData_private_GetContext(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool UninstallationFinishedEventData_private_IsCancelled(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool UninstallationFinishedEventData_private_IsSucceeded(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool UninstallationFinishedEventData_private_IsFailed(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr UninstallationFinishedEventData_private_GetResult(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern CancellationReason UninstallationFinishedEventData_private_GetCancellationReason(IntPtr self);
        /// <summary>
        /// Fires only on an explicit Dispose, while the native pointer is still valid. The
        /// finalizer does not raise it.
        /// </summary>
        protected event System.Action Disposing;
        internal UninstallationFinishedEventData_private(IntPtr _self)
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
            // If the pointer is already zero, nothing is destroyed. Clearing the pointer after
            // destruction keeps a later Dispose or query from using the freed address.
            if (this.self != System.IntPtr.Zero)
            {
                UninstallationFinishedEventData_private_Destruct(this.self);
                this.self = System.IntPtr.Zero;
            }
        }
        void System.IDisposable.Dispose()
        {
            this.Dispose2(true);
            // The native object is freed by this point, so the finalizer is taken off the queue.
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
        ~UninstallationFinishedEventData_private()
        {
            // Finalizer path: disposing is false, so managed handlers are not called, but the
            // native memory is still released.
            Dispose2(false);
        }
        public Manhattan.AssetSet GetContext()
        {
            // Zero means Dispose or the finalizer already ran, so the call throws rather than
            // passing a freed pointer to native code.
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = UninstallationFinishedEventData_private_GetContext(((INativeReference)this).Self);
            // No context from the native side is reported as null.
            if (__result0 == System.IntPtr.Zero)
            {
                return null;
            }
            // A fresh AssetSet wrapper is created around the address on every call.
            return new Manhattan.AssetSet(__result0);
        }
        /// <summary>
        /// These three flags are read one by one from native code. Nothing on the C# side ties them
        /// together, so callers should not assume they are exclusive.
        /// </summary>
        public bool IsCancelled()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool __result0 = false;
            __result0 = UninstallationFinishedEventData_private_IsCancelled(((INativeReference)this).Self);
            return __result0;
        }
        public bool IsSucceeded()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool __result0 = false;
            __result0 = UninstallationFinishedEventData_private_IsSucceeded(((INativeReference)this).Self);
            return __result0;
        }
        public bool IsFailed()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool __result0 = false;
            __result0 = UninstallationFinishedEventData_private_IsFailed(((INativeReference)this).Self);
            return __result0;
        }
        public Manhattan.Result GetResult()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = UninstallationFinishedEventData_private_GetResult(((INativeReference)this).Self);
            // A zero result pointer maps to null rather than to an empty Result.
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
            // First is only a placeholder that the native return value replaces.
            Manhattan.CancellationReason __result0 = Manhattan.CancellationReason.First;
            // The enum value arrives as-is from native code, so an integer with no named member is
            // returned without any check.
            __result0 = UninstallationFinishedEventData_private_GetCancellationReason(((INativeReference)this).Self);
            return __result0;
        }
        #endregion
    }
}
