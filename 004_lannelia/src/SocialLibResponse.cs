/*
 * Wraps a native social-library response and exposes its success flag, data text and error text as
 * read-only properties. Each property calls a native getter on the stored pointer every time it is
 * read. The two text properties convert the returned ANSI pointer with Marshal.PtrToStringAnsi.
 * The wrapper owns the pointer and destroys it once, either on explicit disposal or in the
 * finalizer.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
    public class SocialLibResponse : System.IDisposable, reactor.INativeReference {
        [reactor.DoNotSerialize]
        private IntPtr self;
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void SocialLibResponseAdapter_Destruct(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SocialLibResponseAdapter_GetData(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SocialLibResponseAdapter_GetErrorStr(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool SocialLibResponseAdapter_GetSuccess(IntPtr self);
        [DoNotSerialize]
        IntPtr reactor.INativeReference.Self { get { return this.self; } }
        bool disposed = false;
        protected event System.Action Disposing;
        /// <summary>
        /// The only constructor takes an existing pointer; there is no native constructor call, and
        /// the wrapper then owns that pointer.
        /// </summary>
        public SocialLibResponse(System.IntPtr _self) {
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
                SocialLibResponseAdapter_Destruct(self);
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
        
        /// <summary>
        /// Disposing is raised before CloseHandle, so subscribers still see the response while its
        /// native object exists.
        /// </summary>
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
        
        ~SocialLibResponse() {
            Dispose2(false);
        }
        
        /// <summary>
        /// A null native pointer yields null rather than an empty string, so callers should handle
        /// both.
        /// </summary>
        public string ErrorStr {
            get {
                
                return Marshal.PtrToStringAnsi(SocialLibResponseAdapter_GetErrorStr(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        public string Data {
            get {
                
                return Marshal.PtrToStringAnsi(SocialLibResponseAdapter_GetData(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        /// <summary>
        /// A one-byte native bool, as set by the I1 return attribute on its import.
        /// </summary>
        public bool Success {
            get {
                
                return SocialLibResponseAdapter_GetSuccess(((reactor.INativeReference)(this)).Self);
                
            }
        }
    }
}
