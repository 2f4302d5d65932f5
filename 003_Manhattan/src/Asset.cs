/*
 * Wraps a native asset object that lives in nativeengine.dll and is reached through a stored
 * pointer, with every native call made by cdecl P/Invoke. Most members first check that the
 * pointer is non-zero, then forward to the matching AssetAdapter function and convert the result,
 * reading ANSI strings from returned char pointers. The installed file path is read into a
 * caller-sized buffer in up to two passes. Equality is decided natively, while hashing uses Name.
 * Dispose or the finalizer destructs the native object once and zeroes the pointer, so later calls
 * throw NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Manhattan {
    public class Asset : IEquatable<Asset>, IDisposable, INativeReference {

        // We store references to the raw C++ asset instances using the void pointer (IntPtr).
        [DoNotSerialize]
        private IntPtr self;


        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetAdapter_Destruct(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetAdapter_Invalid();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetAdapter_Construct_();

        /// <summary>
        /// The I1 return attribute marshals the native bool as one byte, not as the default
        /// four-byte Win32 BOOL, so both sides agree on its size.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_GetIsValid(IntPtr self);

        /// <summary>
        /// Returns a pointer to a native ANSI string, which the Name getter turns into a managed
        /// string with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetAdapter_GetName(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetAdapter_GetFileName(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetAdapter_GetSizeInBytes(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetAdapter_GetChunkSizeInBytes(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_GetIsActive(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_GetIsMandatory(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_GetIsCompressed(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_GetIsRequired(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetAdapter_SetIsRequired(IntPtr self, [MarshalAsAttribute(UnmanagedType.I1)] bool i_value);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetAdapter_SetPreservationPriority(IntPtr self, float i_value);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetAdapter_SetDownloadPriority(IntPtr self, float i_value);

        /// <summary>
        /// Writes the path into the supplied StringBuilder up to the given capacity and returns an
        /// int. InstalledFilePath treats a negative value as failure and a value at or above the
        /// capacity as a path that did not fit.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int AssetAdapter_GetInstalledFilePath(IntPtr self, [MarshalAsAttribute(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, ulong i_stringBuilderCapacity);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_GetIsInstalled(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetAdapter_ComputeRequiredDiskSpace(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetAdapter_IsEqual(IntPtr self, IntPtr i_otherAsset);

        /// <summary>
        /// A negative result means there is no index, which the Index property reports as null.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long AssetAdapter_GetIndex(IntPtr self);



        /// <summary>
        /// Maps the native index to a nullable int. For example, -1 becomes null and 5 becomes 5.
        /// </summary>
        public int? Index {
            get {
                long arrayIndex = GetIndex();
                if (arrayIndex < 0) {
                    return null;
                }
                return (int)arrayIndex;
            }
        }

        public bool IsValid
        {
            get {
                // A zero pointer means the object was disposed or never given a native instance,
                // so this throws in managed code instead of passing zero to the DLL.
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetIsValid(((INativeReference) this).Self);
            }
        }

        public string Name
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            // Marshal.PtrToStringAnsi returns null for a zero pointer, so a null native name comes
            // back as a null string.
            return Marshal.PtrToStringAnsi(AssetAdapter_GetName(((INativeReference) this).Self));
            }
        }

        public string FileName
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return Marshal.PtrToStringAnsi(AssetAdapter_GetFileName(((INativeReference) this).Self));
            }
        }

        public ulong SizeInBytes
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetSizeInBytes(((INativeReference) this).Self);
            }
        }

        public ulong ChunkSizeInBytes
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetChunkSizeInBytes(((INativeReference) this).Self);
            }
        }

        public bool IsActive
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetIsActive(((INativeReference) this).Self);
            }
        }

        public bool IsMandatory
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetIsMandatory(((INativeReference) this).Self);
            }
        }

        public bool IsCompressed
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetIsCompressed(((INativeReference) this).Self);
            }
        }

        public bool IsRequired
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetIsRequired(((INativeReference) this).Self);
            }
            set {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            // The value is marshaled as a one-byte bool, matching the I1 attribute on the import.
            AssetAdapter_SetIsRequired(((INativeReference) this).Self, value);
            }
        }

        public void SetPreservationPriority(float i_value)
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            // The float goes to native code unchanged, with no range check on this side.
            AssetAdapter_SetPreservationPriority(((INativeReference) this).Self, i_value);
        }

        public void SetDownloadPriority(float i_value)
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            // The float goes to native code unchanged, with no range check on this side.
            AssetAdapter_SetDownloadPriority(((INativeReference) this).Self, i_value);
        }

        /// <summary>
        /// The caller owns the buffer and states its capacity. The native return value is passed
        /// back as-is for the caller to interpret.
        /// </summary>
        internal int GetInstalledFilePath([MarshalAsAttribute(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, ulong i_stringBuilderCapacity)
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            int returnValue = 0;
            returnValue = AssetAdapter_GetInstalledFilePath(((INativeReference) this).Self, o_stringBuilder, i_stringBuilderCapacity);
            return returnValue;
        }

        public bool IsInstalled
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetAdapter_GetIsInstalled(((INativeReference) this).Self);
            }
        }

        public string InstalledFilePath
        {
            get
            {
                // Starts with a 384-character buffer, large enough for most paths in one call.
                StringBuilder stringBuilder = new StringBuilder(256 + 128);
                int returnValue = GetInstalledFilePath(stringBuilder, (ulong)stringBuilder.Capacity);
                // A negative return is treated as a native formatting failure and throws at once.
                if(returnValue < 0) {
                    throw new System.Exception(string.Format("Failed to marshal CacheFolder. std::snprintf returned {0}", returnValue));
                }
                else if(returnValue >= stringBuilder.Capacity) {
                    // Throws away the truncated text so the second call starts from an empty
                    // buffer.
                    stringBuilder.Clear();
                    // Adds one character for the terminating null. For example, a 500-character
                    // path returns 500, which is at least 384, so capacity grows to at least 501
                    // and the second call returns 500, which is below capacity.
                    stringBuilder.EnsureCapacity(returnValue + 1);
                    returnValue = GetInstalledFilePath(stringBuilder, (ulong)stringBuilder.Capacity);
                    // Only one retry is made, and a second failure throws rather than returning a
                    // truncated path.
                    if (returnValue < 0 || returnValue >= stringBuilder.Capacity) {
                        throw new System.Exception(string.Format("Failed to marshal CacheFolder, " + "tried to increase buffer size to the proper size but std::snprintf returned {0}", returnValue));
                    }
                }
                return stringBuilder.ToString();
            }
        }

        public ulong ComputeRequiredDiskSpace()
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            ulong returnValue = 0;
            // The required size comes straight from native code, with no extra conversion.
            returnValue = AssetAdapter_ComputeRequiredDiskSpace(((INativeReference) this).Self);
            return returnValue;
        }

        public override bool Equals(object i_obj)
        {
            // The as-cast turns any non-Asset argument into null, which the typed overload
            // rejects.
            return Equals(i_obj as Asset);
        }

        /// <summary>
        /// Checks run in this order: null, same reference, exact runtime type, then native
        /// comparison. Because of the type check, a subclass instance never equals a plain Asset
        /// even if the native objects match.
        /// </summary>
        public bool Equals(Asset i_asset)
        {
            if((object)i_asset == null)
            {
                return false;
            }
            if((object)this == i_asset)
            {
                return true;
            }
            if (GetType() != i_asset.GetType())
            {
                return false;
            }
            // Only reached when both objects are non-null and have the same runtime type.
            return IsEqual(i_asset);
        }

        public override int GetHashCode()
        {
            // Reads Name from native code on every call, so hashing a disposed asset throws
            // NullReferenceException.
            return Name.GetHashCode();
        }

        public static bool operator == (Asset lhs, Asset rhs)
        {
            // Check for null on left side.
            if((object)lhs == null)
            {
                // The object casts compare references directly, so this does not call the
                // overloaded operator again and recurse.
                if((object)rhs == null)
                {
                    // null == null = true.
                    return true;
                }

                // Only the left side is null.
                return false;
            }
            // A null right side reaches Equals, which returns false.
            return lhs.Equals(rhs);
        }
        public static bool operator != (Asset lhs, Asset rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Only this instance's pointer is checked here. The other asset's raw pointer from
        /// GetCPlusPlusInstance is passed on as it is.
        /// </summary>
        internal bool IsEqual(Asset i_otherAsset)
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool returnValue = false;
            returnValue = AssetAdapter_IsEqual(((INativeReference) this).Self, i_otherAsset.GetCPlusPlusInstance());
            return returnValue;
        }



        /// <summary>
        /// Explicit interface implementation, so the pointer is visible only through an
        /// INativeReference cast, which is the form the guards use.
        /// </summary>
        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }
        #region Construction and Destruction

        /// <summary>
        /// Raised only from an explicit Dispose call, never from the finalizer.
        /// </summary>
        protected event System.Action Disposing;

        /// <summary>
        /// Wraps an existing native pointer, which this instance then destructs when it is disposed
        /// or finalized.
        /// </summary>
        internal Asset(IntPtr _self) {
            InitSelf(_self);
        }

        /// <summary>
        /// Replaces the stored pointer without destructing any earlier one.
        /// </summary>
        internal void InitSelf(IntPtr _self) {
            self = _self;
        }

        internal IntPtr GetCPlusPlusInstance() {
            return self;
        }

        /// <summary>
        /// Zeroing after destruction makes repeated calls skip the native destructor and makes
        /// later member access throw.
        /// </summary>
        private void CloseHandle() {
            if (self != IntPtr.Zero) {
                AssetAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose() {
            Dispose2(true);
            // The native object is already released, so the finalizer does not need to run again.
            GC.SuppressFinalize(this);
        }
        public void Dispose() {
            (this as IDisposable).Dispose();
        }

        private bool disposed = false;
        /// <summary>
        /// When disposing is true the call is explicit and Disposing handlers are raised. When it
        /// is false the call comes from the finalizer, and handlers are skipped because other
        /// managed objects may already have been finalized.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
            // The disposed flag keeps a second call from raising the event again.
            if(!disposed) {
                if(disposing) {
                    var handler = Disposing;
                    if(handler != null) {
                        handler();
                    }
                }
                CloseHandle();
                disposed = true;
            }
        }
        /// <summary>
        /// Releases the native object if Dispose was never called.
        /// </summary>
        ~Asset() {
            Dispose2(false);
        }

        #endregion Construction and Destruction

        /// <summary>
        /// Asks the native side for its invalid-asset object. A zero result gives null, otherwise a
        /// new wrapper is returned that will destruct that pointer when disposed.
        /// </summary>
        public static Asset Invalid() {
            IntPtr invalidNativeObjectReference = default (IntPtr);
            invalidNativeObjectReference = AssetAdapter_Invalid();
            if (invalidNativeObjectReference == System.IntPtr.Zero) {
                return null;
            }
            return new Asset(invalidNativeObjectReference);
        }
        /// <summary>
        /// Virtual so a subclass can create a different native object. It is called from the base
        /// constructor, so an override runs before the subclass constructor body.
        /// </summary>
        internal virtual void ConstructNative() {
            InitSelf(AssetAdapter_Construct_());
        }

        public Asset()
        {
            // Allocates a fresh native asset that this instance owns.
            ConstructNative();
        }

        /// <summary>
        /// Returns the raw native index, where a negative value means none. Index turns it into a
        /// nullable int.
        /// </summary>
        protected long GetIndex()
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            long returnValue = 0;
            returnValue = AssetAdapter_GetIndex(((INativeReference) this).Self);
            return returnValue;
        }
    }
}
