/*
 * Wraps a pointer to native uninstallation-started event data. Its single query returns the asset
 * set context as a new AssetSet, or null when the native side reports none. Dispose or the
 * finalizer routes through Dispose2, which calls the native destructor once and zeroes the
 * pointer, and GetContext throws NullReferenceException after that.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Manhattan
{
    internal class UninstallationStartedEventData_private : System.IDisposable, INativeReference
    {
        #region IDisposable support
        /// <summary>
        /// Set after the first Dispose2 so the native object is released at most once.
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
        /// Native address. It is zero before initialization and after release.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void UninstallationStartedEventData_private_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr UninstallationStartedEventData_private_GetContext(IntPtr self);
        /// <summary>
        /// Raised only from an explicit Dispose, before CloseHandle frees the native object.
        /// </summary>
        protected event System.Action Disposing;
        internal UninstallationStartedEventData_private(IntPtr _self)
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
            if (this.self != System.IntPtr.Zero)
            {
                // Destroys the native event data; zeroing the pointer afterwards makes GetContext
                // throw on later calls.
                UninstallationStartedEventData_private_Destruct(this.self);
                this.self = System.IntPtr.Zero;
            }
        }
        void System.IDisposable.Dispose()
        {
            this.Dispose2(true);
            // Skips the finalizer because the native memory is already gone.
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
        ~UninstallationStartedEventData_private()
        {
            // Called with false, so the Disposing event is skipped while the native object is
            // still freed.
            Dispose2(false);
        }
        public Manhattan.AssetSet GetContext()
        {
            // A zero pointer means the wrapper was disposed or finalized, so the call fails rather
            // than reaching native code.
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = UninstallationStartedEventData_private_GetContext(((INativeReference)this).Self);
            // A zero return from the native side means there is no context and yields null.
            if (__result0 == System.IntPtr.Zero)
            {
                return null;
            }
            // Each call wraps the returned address in a new AssetSet, so repeated calls give
            // distinct objects.
            return new Manhattan.AssetSet(__result0);
        }
        #endregion
    }
}
