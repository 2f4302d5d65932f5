/*
 * Wraps a native internal transmission object and fetches its root JSON as a managed string.
 * GetRootJsonAsString makes a two-pass buffer call. It first passes a StringBuilder with capacity
 * 1024 and the size by reference. If the size that comes back exceeds 1024, it grows the builder
 * to that size and calls again.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace LorsaRa
{
    public class InternalTransmission : Transmission
    {
        #region DllImports

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr InternalTransmissionAdapter_Construct_bool([MarshalAs(UnmanagedType.U1)] Boolean aquireID);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void InternalTransmissionAdapter_GetRootJson_Internal(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder data, ref Int32 size);

        #endregion

        public InternalTransmission(IntPtr _self) : base(_self)
        {
        }

        internal override void ConstructNative([MarshalAs(UnmanagedType.U1)] Boolean aquireID)
        {

            InitSelf(InternalTransmissionAdapter_Construct_bool(aquireID));
        }

        public InternalTransmission([MarshalAs(UnmanagedType.U1)] Boolean aquireID)
        {
            this.ConstructNative(aquireID);
        }

        /// <summary>
        /// LPStr on a StringBuilder makes the marshaller give native code an ANSI buffer sized from
        /// Capacity and copy the result back into the builder.
        /// </summary>
        protected void GetRootJson_Internal([MarshalAs(UnmanagedType.LPStr)] StringBuilder data, ref Int32 size)
        {
            if (((INativeReference)this).Self == IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            InternalTransmissionAdapter_GetRootJson_Internal(((INativeReference)this).Self, data, ref size);
        }

        public string GetRootJsonAsString()
        {
            int exptectedSize = 1024;
            StringBuilder strBuilder = new StringBuilder(exptectedSize);
            strBuilder.Clear();

            this.GetRootJson_Internal(strBuilder, ref exptectedSize);
            // Example: a reported size of 3000 sets Capacity to 3000 and repeats the call, while a
            // size of 1024 or less keeps the first result.
            if (exptectedSize > 1024)
            {
                // Clearing first discards any text from the first pass, so the second pass starts
                // from an empty builder.
                strBuilder.Clear();
                strBuilder.Capacity = exptectedSize;
                this.GetRootJson_Internal(strBuilder, ref exptectedSize);
            }

            return strBuilder.ToString();
        }
    }
}
