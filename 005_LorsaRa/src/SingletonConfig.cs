/*
 * Owns one native singleton configuration object through its pointer and exposes that object's
 * singleton id as a string property. Disposal follows the standard pattern. Explicit Dispose
 * raises the Disposing event and then destroys the native object, the finalizer destroys it
 * without raising the event, and the disposed flag turns any later call into a no-op. After
 * disposal the pointer is zero, so SingletonId throws instead of reaching native code.
 */
using System;
using System.Runtime.InteropServices;

namespace LorsaRa
{
    public class SingletonConfig: IDisposable, INativeReference
    {
        #region DllImports

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SingletonConfigAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SingletonConfigAdapter_SetSingletonId(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string singleton_id);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SingletonConfigAdapter_GetSingletonId(IntPtr self);

        #endregion

        [LorsaRa.DoNotSerializeAttribute()]
        IntPtr INativeReference.Self { get { return this.self; } }
        [LorsaRa.DoNotSerializeAttribute()]
        IntPtr self;
        /// <summary>
        /// Set once Dispose2 has run, so the native destructor is reached at most once per
        /// instance.
        /// </summary>
        bool disposed = false;
        protected event Action Disposing;

        internal SingletonConfig(IntPtr _self)
        {
            this.InitSelf(_self);
        }
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }
        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        /// <summary>
        /// Zeroing self after Destruct lets the property guards detect that the object has been
        /// released.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                SingletonConfigAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose2(true);
            // Dispose2 has already freed the native object, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public entry that routes through the explicit IDisposable.Dispose, so both ways of
        /// disposing share one path.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        protected virtual void Dispose2(Boolean disposing)
        {
            if (!this.disposed)
            {
                // The event runs only on explicit disposal, because on the finalizer path other
                // managed objects may already be finalized.
                if (disposing)
                {
                    // Copying the delegate to a local keeps a handler removed between the null
                    // check and the call from causing a failure.
                    Action disposingEvt = Disposing;
                    disposingEvt?.Invoke();
                }

                // Clean up unmanaged resources
                this.CloseHandle();

                this.disposed = true;
            }
        }

        ~SingletonConfig()
        {
            Dispose2(false);
        }

        public String SingletonId
        {
            get
            {
                if (((INativeReference)this).Self == IntPtr.Zero)
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                // Copies the native null-terminated ANSI string into a new managed string, and a
                // zero pointer from native gives null.
                return Marshal.PtrToStringAnsi(SingletonConfigAdapter_GetSingletonId(((INativeReference)this).Self));
            }
            set
            {
                if (((INativeReference)this).Self == IntPtr.Zero)
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                // The value is passed as a temporary ANSI copy for the duration of the call.
                SingletonConfigAdapter_SetSingletonId(((INativeReference)this).Self, value);
            }
        }
    }
}
