/*
 * Gives every online system one managed handle around a native object: InitSelf stores the
 * pointer, INativeReference.Self exposes it, and OnlineSystem_Destruct releases it once. Disposal
 * always goes through Dispose2. Called from Dispose with disposing true, it also raises Disposing.
 * Called from the finalizer with false, it skips the event and only releases the native object.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
    public partial class OnlineSystem : System.IDisposable, reactor.INativeReference {
        [reactor.DoNotSerialize]
        private IntPtr self;
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void OnlineSystem_Destruct(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr OnlineSystem_GetName(IntPtr self);
        [DoNotSerialize]
        IntPtr reactor.INativeReference.Self { get { return this.self; } }
        bool disposed = false;
        protected event System.Action Disposing;
        public OnlineSystem(System.IntPtr _self) {
            this.InitSelf(_self);
            
        }
        
        public void InitSelf(System.IntPtr _self) {
            self = _self;
        }
        
        public IntPtr GetCPlusPlusInstance() {
            return self;
        }
        
        /// <summary>
        /// Zeroing self after the destructor call stops a second destruct on the same pointer, and
        /// later calls then pass IntPtr.Zero.
        /// </summary>
        private void CloseHandle() {
            if (self != IntPtr.Zero) {
                OnlineSystem_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        
        void System.IDisposable.Dispose() {
            Dispose2(true);
            // After an explicit release the finalizer is suppressed, so Dispose2 does not run
            // again on collection.
            GC.SuppressFinalize(this);
        }
        
        /// Releases the native resources used by this instance.
        public void Dispose() {
            ((System.IDisposable)(this)).Dispose();
        }
        
        protected virtual void Dispose2(bool disposing) {
            if (!this.disposed) {
                if (disposing) {
                    var evt = this.Disposing;
                    if (evt != null) evt();
                }
                this.CloseHandle();
                this.disposed = true;
            }
        }
        
        ~OnlineSystem() {
            Dispose2(false);
        }
        
        public string GetName() {
            return Marshal.PtrToStringAnsi(OnlineSystem_GetName(((reactor.INativeReference)(this)).Self));
        }
    }
}
