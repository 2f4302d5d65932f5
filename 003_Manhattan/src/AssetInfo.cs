/*
 * Wraps a native asset-description object from nativeengine.dll that is held by pointer and
 * exposed through read-only properties. Each wrapper checks that the pointer is non-zero before
 * calling the matching AssetInfoAdapter function over cdecl P/Invoke. Strings are read from native
 * ANSI pointers, and Compression is marshaled straight into the CompressionMethod enum. GetHashes
 * copies a natively allocated array of string pointers and then hands it back for deletion.
 * Dispose or the finalizer destructs the native object once and zeroes the pointer, after which
 * the guarded members throw NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan {
    public class AssetInfo : IDisposable, INativeReference {

        // We store references to the raw C++ asset instances using the void pointer (IntPtr).
        [DoNotSerialize]
        private IntPtr self;


        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetInfoAdapter_Destruct(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetInfoAdapter_Construct_();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetInfoAdapter_GetIsValid(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetInfoAdapter_GetFileName(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetInfoAdapter_GetAssetName(IntPtr self);

        /// <summary>
        /// The native return value is marshaled directly as the CompressionMethod enum, so both
        /// sides must use the same underlying integer values.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern CompressionMethod AssetInfoAdapter_GetCompression(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetInfoAdapter_GetIsActive(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool AssetInfoAdapter_GetIsMandatory(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetInfoAdapter_GetSizeInBytes(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetInfoAdapter_GetChunkSizeInBytes(IntPtr self);

        /// <summary>
        /// Fills in a pointer to the first element of a native array of string pointers, along with
        /// the element count.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetInfoAdapter_GetHashes(IntPtr self, ref IntPtr arrayItems, ref int size);

        /// <summary>
        /// Frees the array that AssetInfoAdapter_GetHashes allocated. GetHashes calls it after
        /// copying the pointers out.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetInfoAdapter_GetHashes_DeleteMemory(IntPtr arrayItems);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern long AssetInfoAdapter_GetIndex(IntPtr self);



        /// <summary>
        /// Maps a negative native index to null and any other value to int. For example, -1 gives
        /// null and 2 gives 2.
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
                // A zero pointer means the object was disposed, so this throws before any native
                // call is made.
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetInfoAdapter_GetIsValid(((INativeReference) this).Self);
            }
        }

        public string FileName
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            // Marshal.PtrToStringAnsi returns null for a zero pointer, so a null native name
            // becomes a null string.
            return Marshal.PtrToStringAnsi(AssetInfoAdapter_GetFileName(((INativeReference) this).Self));
            }
        }

        public string AssetName
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return Marshal.PtrToStringAnsi(AssetInfoAdapter_GetAssetName(((INativeReference) this).Self));
            }
        }

        public CompressionMethod Compression
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetInfoAdapter_GetCompression(((INativeReference) this).Self);
            }
        }

        public bool IsActive
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetInfoAdapter_GetIsActive(((INativeReference) this).Self);
            }
        }

        public bool IsMandatory
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetInfoAdapter_GetIsMandatory(((INativeReference) this).Self);
            }
        }

        public ulong SizeInBytes
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetInfoAdapter_GetSizeInBytes(((INativeReference) this).Self);
            }
        }

        public ulong ChunkSizeInBytes
        {
            get {
                if (((INativeReference) this).Self == System.IntPtr.Zero) {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
            return AssetInfoAdapter_GetChunkSizeInBytes(((INativeReference) this).Self);
            }
        }

        /// <summary>
        /// Makes one native call to get the array pointer and its count, copies the pointers into a
        /// managed array, returns the native array for deletion, then converts each pointer to a
        /// string. For example, a count of 3 copies three pointers and yields three strings, and a
        /// count of 0 yields an empty array.
        /// </summary>
        public string[] GetHashes()
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            int arrayItemsSize = 0;
            IntPtr firstArrayElement = default (IntPtr);
            AssetInfoAdapter_GetHashes(((INativeReference) this).Self, ref firstArrayElement, ref arrayItemsSize);
            IntPtr[] arrayItems = new IntPtr[arrayItemsSize];
            // The pointer values are copied into managed memory before the native array is passed
            // to the delete call.
            Marshal.Copy(firstArrayElement, arrayItems, 0, arrayItemsSize);
            AssetInfoAdapter_GetHashes_DeleteMemory(firstArrayElement);
            string[] returnValue = new string[arrayItemsSize];
            for (int i = 0; i < arrayItemsSize; ++i) {
                returnValue[i] = Marshal.PtrToStringAnsi(arrayItems[i]);
            }
            return returnValue;
        }



        /// <summary>
        /// Explicit interface implementation, so the pointer is reached only through an
        /// INativeReference cast.
        /// </summary>
        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }
        #region Construction and Destruction

        /// <summary>
        /// Raised only on an explicit Dispose, not from the finalizer.
        /// </summary>
        protected event System.Action Disposing;

        /// <summary>
        /// Wraps an existing native pointer, which this instance destructs when it is disposed or
        /// finalized.
        /// </summary>
        internal AssetInfo(IntPtr _self) {
            InitSelf(_self);
        }

        internal void InitSelf(IntPtr _self) {
            self = _self;
        }

        internal IntPtr GetCPlusPlusInstance() {
            return self;
        }

        /// <summary>
        /// Zeroing after destruction stops a second destruct and makes later member access throw.
        /// </summary>
        private void CloseHandle() {
            if (self != IntPtr.Zero) {
                AssetInfoAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose() {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
        public void Dispose() {
            (this as IDisposable).Dispose();
        }

        private bool disposed = false;
        /// <summary>
        /// When disposing is true the call is explicit and handlers run. When it is false the call
        /// comes from the finalizer and handlers are skipped. The flag ensures the native object is
        /// released only once.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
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
        ~AssetInfo() {
            Dispose2(false);
        }

        #endregion Construction and Destruction

        /// <summary>
        /// Virtual and called from the public constructor, so a subclass override runs before that
        /// subclass's constructor body.
        /// </summary>
        internal virtual void ConstructNative() {
            InitSelf(AssetInfoAdapter_Construct_());
        }

        public AssetInfo()
        {
            ConstructNative();
        }

        /// <summary>
        /// Returns the raw native index, where a negative value means none.
        /// </summary>
        protected long GetIndex()
        {
            if (((INativeReference) this).Self == System.IntPtr.Zero) {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            long returnValue = 0;
            returnValue = AssetInfoAdapter_GetIndex(((INativeReference) this).Self);
            return returnValue;
        }
    }
}
