/*
 * Creates or adopts a native system manager and looks up systems inside it by class name. The
 * parameterless constructor calls SystemManager_Construct_ through the virtual ConstructNative and
 * stores the new pointer. The IntPtr constructor instead adopts a pointer that already exists, and
 * either way disposal destroys the manager once. _Internal_GetSystemOfType returns a raw IntPtr
 * that this class does not wrap or track.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
    public class SystemManager : System.IDisposable, reactor.INativeReference {
        [reactor.DoNotSerialize]
        private IntPtr self;
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SystemManager_Destruct(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SystemManager_Construct_();
        
        /// <summary>
        /// class_name is sent as a null-terminated ANSI string.
        /// </summary>
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SystemManager__Internal_GetSystemOfType(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string class_name);
        [DoNotSerialize]
        IntPtr reactor.INativeReference.Self { get { return this.self; } }
        bool disposed = false;
        protected event System.Action Disposing;
        public SystemManager(System.IntPtr _self) {
            this.InitSelf(_self);
            
        }
        
        public void InitSelf(System.IntPtr _self) {
            self = _self;
        }
        
        public IntPtr GetCPlusPlusInstance() {
            return self;
        }
        
        private void CloseHandle() {
            if (self != IntPtr.Zero) {
                SystemManager_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        
        void System.IDisposable.Dispose() {
            Dispose2(true);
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
        
        ~SystemManager() {
            Dispose2(false);
        }
        
        /// <summary>
        /// It runs inside the base constructor, before any derived constructor body.
        /// </summary>
        protected virtual void ConstructNative() {
            InitSelf(SystemManager_Construct_());
        }
        
        public SystemManager() {
            ConstructNative();
        }
        
        /// <summary>
        /// The returned pointer is not tracked here. If it is wrapped in a disposable object that
        /// owns its pointer, such as an OnlineSystem, that wrapper's Dispose will call its native
        /// destructor.
        /// </summary>
        public IntPtr _Internal_GetSystemOfType(string class_name) {
            return SystemManager__Internal_GetSystemOfType(((reactor.INativeReference)(this)).Self, class_name);
        }
    }
}
