/*
 * Wraps one native asset object from nativeengine.dll in a managed class that owns its pointer.
 * The pointer comes either from a caller through the IntPtr constructor, or from the native
 * constructor through the parameterless constructor and ConstructNative, and is kept in self.
 * Every property and method reads that pointer through INativeReference.Self and hands it to a
 * Cdecl export, so no value is cached on the managed side. Disposal or finalization destructs the
 * native object once and zeroes the pointer.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
    public class Asset : IDisposable, INativeReference
    {
        [DoNotSerialize]
        private IntPtr self;
        /// <summary>
        /// Set once Dispose2 has run, so later Dispose or finalizer calls do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Every import uses Cdecl and takes the native object as its first argument. Bool results
        /// and arguments are marshalled as one byte (UnmanagedType.I1) rather than the default
        /// four-byte BOOL.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanAssetAdapter_Destruct(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanAssetAdapter_Construct_();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ManhattanAssetAdapter_GetSizeInBytes(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ManhattanAssetAdapter_GetChunkSizeInBytes(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint ManhattanAssetAdapter_GetIndex(IntPtr self);

        /// <summary>
        /// Name, file name and installed path come back as raw char pointers, which the properties
        /// below copy into managed strings.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanAssetAdapter_GetName(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanAssetAdapter_GetFileName(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanAssetAdapter_GetInstalledFilePath(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanAssetAdapter_GetIsValid(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanAssetAdapter_GetIsActive(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanAssetAdapter_GetIsMandatory(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanAssetAdapter_GetIsCompressed(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanAssetAdapter_GetIsRequired(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanAssetAdapter_SetIsRequired(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanAssetAdapter_GetIsInstalled(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanAssetAdapter_SetPreservationPriority(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanAssetAdapter_SetDownloadPriority(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ManhattanAssetAdapter_ComputeRequiredDiskSpace(IntPtr self);

        /// <summary>
        /// Returns the same pointer as GetCPlusPlusInstance, and every wrapper call reads it
        /// through this explicit interface member.
        /// </summary>
        [DoNotSerialize]
        IntPtr INativeReference.Self {
            get {
                return this.self;
            }
        }
        /// <summary>
        /// Raised from Dispose2 only on explicit disposal. It fires before the native object is
        /// destructed, so handlers can still use it, and the finalizer path skips it.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Adopts an existing native pointer. CloseHandle later destructs it, so the caller hands
        /// its lifetime to this wrapper.
        /// </summary>
        public Asset(IntPtr _self) {
            this.InitSelf(_self);
        }

        /// <summary>
        /// Only stores the pointer. CloseHandle destructs whichever pointer is held at the moment
        /// it runs.
        /// </summary>
        public void InitSelf(IntPtr _self) {
            this.self = _self;
        }

        public IntPtr GetCPlusPlusInstance() {
            return this.self;
        }

        /// <summary>
        /// Zeroing self after the destruct call makes a repeated call skip the native side instead
        /// of destructing the same address twice.
        /// </summary>
        private void CloseHandle() {
            if (this.self != IntPtr.Zero) {
                Asset.ManhattanAssetAdapter_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Suppressing finalization after a full dispose keeps the finalizer from calling Dispose2
        /// a second time.
        /// </summary>
        void IDisposable.Dispose() {
            this.Dispose2(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public entry point that forwards to the explicit IDisposable implementation, so both
        /// paths share one routine.
        /// </summary>
        public void Dispose() {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Shared by Dispose and the finalizer. disposing is true only from Dispose, and only then
        /// are Disposing handlers invoked, while the native handle is released in both cases.
        /// Copying the event to a local before the null check means the handler list cannot change
        /// between the check and the call.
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

        /// <summary>
        /// Reached only when Dispose was not called. It releases the native object without raising
        /// Disposing.
        /// </summary>
        ~Asset() {
            this.Dispose2(false);
        }

        /// <summary>
        /// Virtual, so a subclass can create its native object differently. It runs from the
        /// parameterless constructor, before any subclass constructor body.
        /// </summary>
        protected virtual void ConstructNative() {
            this.InitSelf(Asset.ManhattanAssetAdapter_Construct_());
        }

        public Asset() {
            this.ConstructNative();
        }

        /// <summary>Sets the Asset to have preservation priority (or to not)</summary>
        /// <param name="val">Preservation status</param>
        public void SetPreservationPriority([MarshalAs(UnmanagedType.I1)]  bool val) {
            // Passes the flag straight through; this class has no matching getter.
            Asset.ManhattanAssetAdapter_SetPreservationPriority(((INativeReference)this).Self, val);
        }

        /// <summary>Sets the Asset to have download priority (or to not)</summary>
        /// <param name="val">Download status</param>
        public void SetDownloadPriority([MarshalAs(UnmanagedType.I1)]  bool val) {
            Asset.ManhattanAssetAdapter_SetDownloadPriority(((INativeReference)this).Self, val);
        }

        /// <summary>
        /// Computed by the native object on each call and returned as an unsigned 64-bit value.
        /// </summary>
        public ulong ComputeRequiredDiskSpace() {
            return Asset.ManhattanAssetAdapter_ComputeRequiredDiskSpace(((INativeReference)this).Self);
        }

        /// <summary>Total size in bytes</summary>
        public ulong SizeInBytes {
            get {
                return Asset.ManhattanAssetAdapter_GetSizeInBytes(((INativeReference)this).Self);
            }
        }

        public uint Index {
            get {
                return Asset.ManhattanAssetAdapter_GetIndex(((INativeReference)this).Self);
            }
        }

        /// <summary>Full path of asset file on disk</summary>
        public string InstalledFilePath {
            get {
                // PtrToStringAnsi copies the native text into a new managed string and returns
                // null when the native side returns IntPtr.Zero.
                return Marshal.PtrToStringAnsi(Asset.ManhattanAssetAdapter_GetInstalledFilePath(((INativeReference)this).Self));
            }
        }

        /// <summary>Common name</summary>
        public string Name {
            get {
                return Marshal.PtrToStringAnsi(Asset.ManhattanAssetAdapter_GetName(((INativeReference)this).Self));
            }
        }

        public bool IsValid {
            get {
                return Asset.ManhattanAssetAdapter_GetIsValid(((INativeReference)this).Self);
            }
        }

        /// <summary>Single chunk size in bytes</summary>
        public ulong ChunkSizeInBytes {
            get {
                return Asset.ManhattanAssetAdapter_GetChunkSizeInBytes(((INativeReference)this).Self);
            }
        }

        /// <summary>True if the Asset is compressed</summary>
        public bool IsCompressed {
            get {
                return Asset.ManhattanAssetAdapter_GetIsCompressed(((INativeReference)this).Self);
            }
        }

        /// <summary>True if the Asset is mandatory</summary>
        public bool IsMandatory {
            get {
                return Asset.ManhattanAssetAdapter_GetIsMandatory(((INativeReference)this).Self);
            }
        }

        /// <summary>Asset canonical file name</summary>
        public string FileName {
            get {
                return Marshal.PtrToStringAnsi(Asset.ManhattanAssetAdapter_GetFileName(((INativeReference)this).Self));
            }
        }

        /// <summary>
        /// The only property on this class with a setter. Writes go straight to the native object,
        /// and reads return whatever the native side holds.
        /// </summary>
        public bool IsRequired {
            get {
                return Asset.ManhattanAssetAdapter_GetIsRequired(((INativeReference)this).Self);
            }
            set {
                Asset.ManhattanAssetAdapter_SetIsRequired(((INativeReference)this).Self, value);
            }
        }

        /// <summary>True if the Asset is installed</summary>
        public bool IsInstalled {
            get {
                return Asset.ManhattanAssetAdapter_GetIsInstalled(((INativeReference)this).Self);
            }
        }

        /// <summary>True if it's actively being downloaded</summary>
        public bool IsActive {
            get {
                return Asset.ManhattanAssetAdapter_GetIsActive(((INativeReference)this).Self);
            }
        }
    }
}
