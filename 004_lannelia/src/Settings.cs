/*
 * Holds a native settings object built from seven strings and reads its fields back as managed
 * strings. It is created either from an existing pointer or through the string constructor. That
 * constructor goes through the virtual ConstructNative, which calls the native constructor and
 * stores the returned pointer. Every getter and Compute method passes the stored pointer to a
 * native export and converts the returned ANSI text with Marshal.PtrToStringAnsi; IsValid alone
 * returns a one-byte bool. Disposal destroys the native object and clears the pointer, after which
 * the getters pass IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
    public class Settings : System.IDisposable, reactor.INativeReference {
        [reactor.DoNotSerialize]
        private IntPtr self;
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanSettingsAdapter_Destruct(IntPtr self);
        
        /// <summary>
        /// Every argument is marshalled as LPStr, a null-terminated ANSI string. The seven are
        /// matched by position, so their order here must match the native constructor.
        /// </summary>
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_Construct_string_string_string_string_string_string_string([MarshalAs(UnmanagedType.LPStr)] string installFolder, [MarshalAs(UnmanagedType.LPStr)] string tempFolder, [MarshalAs(UnmanagedType.LPStr)] string clientID, [MarshalAs(UnmanagedType.LPStr)] string gameVersion, [MarshalAs(UnmanagedType.LPStr)] string profileName, [MarshalAs(UnmanagedType.LPStr)] string platform, [MarshalAs(UnmanagedType.LPStr)] string pandoraUrl);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetInstallationFolder(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetTempFolder(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetClientId(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetGameVersion(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetProfileName(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetPlatform(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_GetPandoraUrl(IntPtr self);
        
        /// <summary>
        /// Read as a single byte because of the I1 return attribute; the default bool marshalling
        /// expects four bytes.
        /// </summary>
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanSettingsAdapter_GetIsValid(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_ComputeIndexFileName(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_ComputeMetaDataFileName(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_ComputeQAGCFilename(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ManhattanSettingsAdapter_ComputeQAUsersListAssetName(IntPtr self);
        [DoNotSerialize]
        IntPtr reactor.INativeReference.Self { get { return this.self; } }
        bool disposed = false;
        /// <summary>
        /// Raised only from an explicit Dispose and before the native object is destroyed, so
        /// handlers can still use the pointer; the finalizer path never raises it.
        /// </summary>
        protected event System.Action Disposing;
        /// <summary>
        /// Adopts an existing native pointer; this object will destroy it when disposed or
        /// finalized.
        /// </summary>
        public Settings(System.IntPtr _self) {
            this.InitSelf(_self);
            
        }
        
        public void InitSelf(System.IntPtr _self) {
            self = _self;
        }
        
        /// <summary>
        /// Returns the raw pointer without handing over ownership; it stays usable only until this
        /// object is disposed or finalized.
        /// </summary>
        public IntPtr GetCPlusPlusInstance() {
            return self;
        }
        
        /// <summary>
        /// The IntPtr.Zero check means a wrapper built on a null pointer, or one already closed,
        /// never calls the native destructor.
        /// </summary>
        private void CloseHandle() {
            if (self != IntPtr.Zero) {
                ManhattanSettingsAdapter_Destruct(self);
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
        /// The disposed flag makes repeated calls do nothing. With disposing false, as from the
        /// finalizer, managed handlers are skipped and only the native object is released.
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
        
        ~Settings() {
            Dispose2(false);
        }
        
        /// <summary>
        /// Because it is virtual and called from the constructor, an override runs before the body
        /// of any derived constructor, so fields that body sets are not yet assigned.
        /// </summary>
        protected virtual void ConstructNative(string installFolder, string tempFolder, string clientID, string gameVersion, string profileName, string platform, string pandoraUrl) {
            InitSelf(ManhattanSettingsAdapter_Construct_string_string_string_string_string_string_string(installFolder, tempFolder, clientID, gameVersion, profileName, platform, pandoraUrl));
        }
        
        /// <summary>
        /// Example: new Settings(a, b, c, d, e, f, g) sends the seven strings to the native
        /// constructor in that order and keeps the pointer it returns as self.
        /// </summary>
        public Settings(string installFolder, string tempFolder, string clientID, string gameVersion, string profileName, string platform, string pandoraUrl) {
            ConstructNative(installFolder, tempFolder, clientID, gameVersion, profileName, platform, pandoraUrl);
        }
        
        /// <summary>
        /// The file name is computed natively from the stored settings and copied into a managed
        /// string; a null native result gives null.
        /// </summary>
        public string ComputeIndexFileName() {
            return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_ComputeIndexFileName(((reactor.INativeReference)(this)).Self));
        }
        
        public string ComputeMetaDataFileName() {
            return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_ComputeMetaDataFileName(((reactor.INativeReference)(this)).Self));
        }
        
        public string ComputeQAGCFilename() {
            return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_ComputeQAGCFilename(((reactor.INativeReference)(this)).Self));
        }
        
        public string ComputeQAUsersListAssetName() {
            return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_ComputeQAUsersListAssetName(((reactor.INativeReference)(this)).Self));
        }
        
        /// <summary>
        /// Each read of this property makes a fresh native call, so the value is not cached on the
        /// managed side.
        /// </summary>
        public string GameVersion {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetGameVersion(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        public string PandoraUrl {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetPandoraUrl(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        public string TempFolder {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetTempFolder(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        /// <summary>
        /// Reports the native object's own validity flag. The constructor never checks it, so
        /// callers have to read it after construction.
        /// </summary>
        public bool IsValid {
            get {
                
                return ManhattanSettingsAdapter_GetIsValid(((reactor.INativeReference)(this)).Self);
                
            }
        }
        
        public string ClientId {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetClientId(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        public string Platform {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetPlatform(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        public string InstallationFolder {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetInstallationFolder(((reactor.INativeReference)(this)).Self));
                
            }
        }
        
        public string ProfileName {
            get {
                
                return Marshal.PtrToStringAnsi(ManhattanSettingsAdapter_GetProfileName(((reactor.INativeReference)(this)).Self));
                
            }
        }
    }
}
