/*
 * Wraps a pointer to native installation-progress event data and exposes its asset set context, a
 * Running, Paused or Finished state, and a progress object. Each getter passes the stored pointer
 * to a nativeengine.dll function after checking that the pointer is not zero. Pointer results are
 * wrapped in new objects, or returned as null when zero. Dispose or the finalizer calls Dispose2,
 * which destroys the native object once and zeroes the pointer; after that, every getter throws
 * NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Manhattan
{
    internal class InstallationProgressEventData_private : System.IDisposable, INativeReference
    {
        #region IDisposable support
        /// <summary>
        /// Guards Dispose2 so the native destructor runs at most once for each wrapper.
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
        /// Native object address. It is reset to zero after release, and the getters treat zero as
        /// released memory.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationProgressEventData_private_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationProgressEventData_private_GetContext(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern State InstallationProgressEventData_private_GetState(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationProgressEventData_private_GetProgress(IntPtr self);
        /// <summary>
        /// Invoked from Dispose2 only when disposing is true, while the native pointer is still
        /// valid.
        /// </summary>
        protected event System.Action Disposing;
        internal InstallationProgressEventData_private(IntPtr _self)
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
                // The destructor receives the pointer once; zeroing it afterwards also makes later
                // getters throw.
                InstallationProgressEventData_private_Destruct(this.self);
                this.self = System.IntPtr.Zero;
            }
        }
        void System.IDisposable.Dispose()
        {
            this.Dispose2(true);
            // The native object is already gone, so the finalizer is suppressed rather than left
            // to run Dispose2 again.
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
        ~InstallationProgressEventData_private()
        {
            // The finalizer path passes false, which skips the Disposing event but still frees the
            // native object.
            Dispose2(false);
        }
        public Manhattan.AssetSet GetContext()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = InstallationProgressEventData_private_GetContext(((INativeReference)this).Self);
            // No context from the native side maps to null.
            if (__result0 == System.IntPtr.Zero)
            {
                return null;
            }
            return new Manhattan.AssetSet(__result0);
        }
        public Manhattan.InstallationProgressEventData_private.State GetState()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            // Running is a placeholder that the native call overwrites. An integer outside 0 to 2
            // would still come back as an unnamed State value.
            Manhattan.InstallationProgressEventData_private.State __result0 = Manhattan.InstallationProgressEventData_private.State.Running;
            __result0 = InstallationProgressEventData_private_GetState(((INativeReference)this).Self);
            return __result0;
        }
        public Manhattan.AssetSetInstallationProgress GetProgress()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            System.IntPtr __result0 = new System.IntPtr();
            __result0 = InstallationProgressEventData_private_GetProgress(((INativeReference)this).Self);
            if (__result0 == System.IntPtr.Zero)
            {
                return null;
            }
            // Each call builds a new AssetSetInstallationProgress wrapper around the returned
            // address.
            return new Manhattan.AssetSetInstallationProgress(__result0);
        }
        #endregion
        /// <summary>
        /// Used as the marshaled return type of the native GetState, so its members keep the
        /// implicit values Running 0, Paused 1 and Finished 2, which must line up with the native
        /// values.
        /// </summary>
        public enum State
        {
            Running,
            Paused,
            Finished,
        }
    }
}
