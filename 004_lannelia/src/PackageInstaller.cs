/*
 * Controls a native package installer through a pointer owned by this wrapper. Install, Cancel and
 * IsComplete each forward the pointer to one native function. GetAssets wraps the native pointer
 * it gets back in an AssetSet. Disposal or finalization destructs the native object once and
 * zeroes the pointer.
 */
using System;
using reactor;
using System.Runtime.InteropServices;

namespace lannelia
{
    public class PackageInstaller : IDisposable, INativeReference
    {
        [DoNotSerialize]
        private IntPtr self;
        private bool disposed;

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanPackageInstallerAdapter_Destruct(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanPackageInstallerAdapter_GetIsComplete(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanPackageInstallerAdapter_Install(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanPackageInstallerAdapter_Cancel(IntPtr self);

        /// <summary>
        /// Returns a raw pointer that GetAssets wraps; IntPtr.Zero is turned into null there.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanPackageInstallerAdapter_GetAssets(IntPtr self);

        [DoNotSerialize]
        IntPtr INativeReference.Self {
            get {
                return this.self;
            }
        }
        protected event Action Disposing;

        /// <summary>
        /// The only way to create an instance: it adopts a native pointer, which this wrapper
        /// destructs on disposal.
        /// </summary>
        public PackageInstaller(IntPtr _self) {
            this.InitSelf(_self);
        }

        public void InitSelf(IntPtr _self) {
            this.self = _self;
        }

        public IntPtr GetCPlusPlusInstance() {
            return this.self;
        }

        private void CloseHandle() {
            if (this.self != IntPtr.Zero) {
                PackageInstaller.ManhattanPackageInstallerAdapter_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose() {
            this.Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose() {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Its body runs only once. Handlers fire only from Dispose, and the native installer is
        /// destructed on both the Dispose and finalizer paths.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
            if (!this.disposed) {
                if (disposing) {
                    Action handler = this.Disposing;
                    if (handler != null) {
                        handler();
                    }
                }
                this.CloseHandle();
                this.disposed = true;
            }
        }

        ~PackageInstaller() {
            this.Dispose2(false);
        }

        public void Install() {
            PackageInstaller.ManhattanPackageInstallerAdapter_Install(((INativeReference)this).Self);
        }

        public void Cancel() {
            PackageInstaller.ManhattanPackageInstallerAdapter_Cancel(((INativeReference)this).Self);
        }

        /// <summary>
        /// Each call asks the native side afresh and builds a new AssetSet object around the
        /// returned pointer, so two calls give two distinct wrappers. A zero pointer yields null
        /// instead of a wrapper.
        /// </summary>
        public AssetSet GetAssets() {
            IntPtr _marshal_ret = default(IntPtr);
            _marshal_ret = PackageInstaller.ManhattanPackageInstallerAdapter_GetAssets(((INativeReference)this).Self);
            if (_marshal_ret == IntPtr.Zero) {
                return null;
            }
            return new AssetSet(_marshal_ret);
        }

        /// <summary>
        /// Read from the native side on each access, so repeated reads reflect the current native
        /// state.
        /// </summary>
        public bool IsComplete {
            get {
                return PackageInstaller.ManhattanPackageInstallerAdapter_GetIsComplete(((INativeReference)this).Self);
            }
        }
    }
}
