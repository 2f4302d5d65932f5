/*
 * Owns a native started-event data pointer and exposes its context as an AssetSet.
 * Installation.StartedEventData creates one of these for each callback and disposes it when the
 * handlers return. Disposal destructs the native object at most once, and GetContext refuses calls
 * after that.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    internal class InstallationStartedEventData_private : IDisposable, INativeReference
    {
        [DoNotSerialize]
        private IntPtr self;
        private bool disposed = false;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationStartedEventData_private_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationStartedEventData_private_GetContext(IntPtr self);

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get
            {
                return self;
            }
        }

        protected event System.Action Disposing;

        internal InstallationStartedEventData_private(IntPtr _self) { InitSelf(_self); }
        /// <summary>
        /// Only stores the pointer; unlike Installation, this class registers no callbacks.
        /// </summary>
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }

        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        /// <summary>
        /// Zeroing the pointer after destruction makes any later Dispose or finalizer call skip the
        /// native call, and makes GetContext throw.
        /// </summary>
        void CloseHandle()
        {

            if(self != IntPtr.Zero)
            {
                InstallationStartedEventData_private_Destruct(self);
                self = IntPtr.Zero;
            }
        }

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
        /// Disposing is raised only on explicit disposal. The native object is destructed on either
        /// path, and never more than once because of the disposed flag.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if(Disposing != null)
                        Disposing.Invoke();
                }
                CloseHandle();
                disposed = true;
            }
        }

        ~InstallationStartedEventData_private()
        {
            Dispose2(false);
        }

        /// <summary>
        /// Returns a new AssetSet around the native context pointer, or null when that pointer is
        /// zero.
        /// </summary>
        public Manhattan.AssetSet GetContext()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationStartedEventData_private_GetContext(((INativeReference)this).Self);
            Manhattan.AssetSet __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.AssetSet(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }
    }
}
