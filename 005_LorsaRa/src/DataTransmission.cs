/*
 * Wraps a native data transmission object in nativeengine.dll, reached through P/Invoke, so
 * managed code can write typed values into it and read typed values out of it. The native pointer
 * comes from one of two places: the IntPtr constructor, which hands an existing pointer to the
 * base Transmission, or ConstructNative, which passes a newly built object to InitSelf. Every
 * wrapper reads that pointer through INativeReference.Self, throws if it is zero, and otherwise
 * forwards its arguments unchanged. Writes return nothing, while each read returns a success flag
 * and fills a ref argument. ReadString(out string) is layered on the protected pointer-and-size
 * read and copies the bytes into a managed string.
 */
using System;
using System.Runtime.InteropServices;

namespace LorsaRa
{
    public class DataTransmission : Transmission
    {
        #region DllImports

        /// <summary>
        /// U1 marshals the bool as a single byte instead of the default four-byte Win32 BOOL, so
        /// both sides agree on its size.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr DataTransmissionAdapter_Construct_bool([MarshalAs(UnmanagedType.U1)] Boolean aquire_id);
        /// <summary>
        /// LPStr passes a temporary null-terminated ANSI copy of the managed string for the length
        /// of the call.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DataTransmissionAdapter_WriteString(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string data);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DataTransmissionAdapter_WriteUInt8(IntPtr self, [MarshalAs(UnmanagedType.U1)] Byte number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DataTransmissionAdapter_WriteUInt16(IntPtr self, UInt16 number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DataTransmissionAdapter_WriteUInt32(IntPtr self, UInt32 number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DataTransmissionAdapter_WriteUInt64(IntPtr self, UInt64 number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 DataTransmissionAdapter_GetWriteCapacity(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 DataTransmissionAdapter_GetWriteSize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DataTransmissionAdapter_ReserveFreeSpace(IntPtr self, UInt32 requested_size);
        /// <summary>
        /// The result flag is also marshalled as one byte, and data_ptr and size come back by
        /// reference rather than as a managed string.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern Boolean DataTransmissionAdapter_ReadString(IntPtr self, ref IntPtr data_ptr, ref UInt32 size);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern Boolean DataTransmissionAdapter_ReadUInt8(IntPtr self, ref Byte number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern Boolean DataTransmissionAdapter_ReadUInt16(IntPtr self, ref UInt16 number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern Boolean DataTransmissionAdapter_ReadUInt32(IntPtr self, ref UInt32 number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern Boolean DataTransmissionAdapter_ReadUInt64(IntPtr self, ref UInt64 number);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 DataTransmissionAdapter_GetReadCapacity(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern UInt32 DataTransmissionAdapter_GetReadSize(IntPtr self);

        #endregion

        /// <summary>
        /// Wraps an existing native object instead of creating one, so no adapter construct call is
        /// made here.
        /// </summary>
        public DataTransmission(IntPtr _self) : base(_self)
        {
        }

        /// <summary>
        /// The bool constructor calls this, and the new native pointer goes straight to InitSelf;
        /// aquire_id is only forwarded, and its effect is decided natively.
        /// </summary>
        internal override void ConstructNative([MarshalAs(UnmanagedType.U1)] Boolean aquire_id)
        {

            InitSelf(DataTransmissionAdapter_Construct_bool(aquire_id));
        }

        /// <summary>
        /// ConstructNative is virtual, so a subclass that overrides it has its override run here,
        /// before that subclass's own constructor body.
        /// </summary>
        public DataTransmission([MarshalAs(UnmanagedType.U1)] Boolean aquire_id)
        {
            this.ConstructNative(aquire_id);
        }

        public void WriteString(string data)
        {
            // Self becomes zero once the native memory has been released, and throwing here keeps
            // a zero pointer out of the native call; the same guard opens every wrapper below.
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            DataTransmissionAdapter_WriteString(((INativeReference)this).Self, data);
        }

        public void WriteUInt8(Byte number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            DataTransmissionAdapter_WriteUInt8(((INativeReference)this).Self, number);
        }

        public void WriteUInt16(UInt16 number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            DataTransmissionAdapter_WriteUInt16(((INativeReference)this).Self, number);
        }

        public void WriteUInt32(UInt32 number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            DataTransmissionAdapter_WriteUInt32(((INativeReference)this).Self, number);
        }

        public void WriteUInt64(UInt64 number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            DataTransmissionAdapter_WriteUInt64(((INativeReference)this).Self, number);
        }

        public UInt32 GetWriteCapacity()
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            UInt32 retVal = 0;
            retVal = DataTransmissionAdapter_GetWriteCapacity(((INativeReference)this).Self);
            return retVal;
        }

        public UInt32 GetWriteSize()
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            UInt32 retVal = 0;
            retVal = DataTransmissionAdapter_GetWriteSize(((INativeReference)this).Self);
            return retVal;
        }

        /// <summary>
        /// Only forwards requested_size, and how the native side responds to it is not decided in
        /// managed code.
        /// </summary>
        public void ReserveFreeSpace(UInt32 requested_size)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            DataTransmissionAdapter_ReserveFreeSpace(((INativeReference)this).Self, requested_size);
        }

        /// <summary>
        /// Raw form of the string read, which ReadString(out string) treats as a pointer to native
        /// bytes plus their count when it returns true.
        /// </summary>
        protected Boolean ReadString(ref IntPtr data_ptr, ref UInt32 size)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            Boolean retVal = false;
            retVal = DataTransmissionAdapter_ReadString(((INativeReference)this).Self, ref data_ptr, ref size);
            return retVal;
        }

        /// <summary>
        /// Returns false when the native read fails; callers should test the flag before using
        /// number, because this wrapper does not reset it on failure. The 16-, 32- and 64-bit reads
        /// below follow the same contract.
        /// </summary>
        public Boolean ReadUInt8(ref Byte number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            Boolean retVal = false;
            retVal = DataTransmissionAdapter_ReadUInt8(((INativeReference)this).Self, ref number);
            return retVal;
        }

        public Boolean ReadUInt16(ref UInt16 number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            Boolean retVal = false;
            retVal = DataTransmissionAdapter_ReadUInt16(((INativeReference)this).Self, ref number);
            return retVal;
        }

        public Boolean ReadUInt32(ref UInt32 number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            Boolean retVal = false;
            retVal = DataTransmissionAdapter_ReadUInt32(((INativeReference)this).Self, ref number);
            return retVal;
        }

        public Boolean ReadUInt64(ref UInt64 number)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            Boolean retVal = false;
            retVal = DataTransmissionAdapter_ReadUInt64(((INativeReference)this).Self, ref number);
            return retVal;
        }

        /// <summary>
        /// Like the write-side capacity and size, these are two independent native queries, and
        /// neither is derived from the other here.
        /// </summary>
        public UInt32 GetReadCapacity()
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            UInt32 retVal = 0;
            retVal = DataTransmissionAdapter_GetReadCapacity(((INativeReference)this).Self);
            return retVal;
        }

        public UInt32 GetReadSize()
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            UInt32 retVal = 0;
            retVal = DataTransmissionAdapter_GetReadSize(((INativeReference)this).Self);
            return retVal;
        }

        /// <summary>
        /// Chains to the bool constructor with true, so a default-constructed instance always
        /// builds a new native object with aquire_id set.
        /// </summary>
        public DataTransmission() : this(true)
        {
        }

        public Boolean ReadString(out string str)
        {
            // Both start at zero so the ref call receives defined values.
            var dataPtr = IntPtr.Zero;
            UInt32 size = 0;

            // On failure str is null and the method returns false without touching dataPtr.
            if (!ReadString(ref dataPtr, ref size))
            {
                str = null;
                return false;
            }

            // Copies exactly size bytes as ANSI, including any embedded nulls, so a size of 5
            // yields a 5-character string; this method does not free dataPtr.
            str = Marshal.PtrToStringAnsi(dataPtr, (int)size);
            return true;
        }
    }
}
