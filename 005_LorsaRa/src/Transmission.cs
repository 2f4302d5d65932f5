/*
 * Wraps a native transmission object, held as a raw pointer, and forwards each public member to a
 * Cdecl export of the native library. The pointer comes from the IntPtr constructor or from
 * InitSelf, and subclasses must implement ConstructNative. Every API member and property first
 * checks the pointer and throws NullReferenceException once it is zero. Disposal runs
 * Dispose(true) from user code or Dispose(false) from the finalizer. Both destroy the native
 * object through CloseHandle, but only the user-code path raises Disposing.
 */
using System;
using System.Runtime.InteropServices;
using static LorsaRa.Native;

namespace LorsaRa
{
    // Base class for packaging data ready for transmission across the network
    public abstract class Transmission : IDisposable, INativeReference
    {
        /// <summary>
        /// Each member is a distinct bit, so values combine, e.g. Response | InvalidVersion is 9.
        /// </summary>
        [Flags]
        public enum TransmissionFlags
        {
            None = 0,
            Response = 1,
            ResponseStatus = 1 << 1,
            FailedLocalCheck = 1 << 2,
            InvalidVersion = 1 << 3
        }

        /// <summary>
        /// GetTransmissionType returns a plain int, so it can report values beyond these named
        /// members.
        /// </summary>
        public enum TransmissionType
        {
            DataTransmission = 0,
            InternalTransmission = 1,
            CustomTransmissionStart = 2
        }

        #region Native declerations

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TransmissionAdapter_Destruct(IntPtr self);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TransmissionAdapter_AquireID(IntPtr self);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TransmissionAdapter_SetID(IntPtr self, uint uid);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint TransmissionAdapter_GetID(IntPtr self);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TransmissionAdapter_SetFlags(IntPtr self, TransmissionFlags flags);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern TransmissionFlags TransmissionAdapter_GetFlags(IntPtr self);

        /// <summary>
        /// I1 marshals the bool as a single byte rather than the default four-byte BOOL.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TransmissionAdapter_SetFlag(IntPtr self, TransmissionFlags flag, [MarshalAs(UnmanagedType.I1)] bool value);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool TransmissionAdapter_IsFlagSet(IntPtr self, TransmissionFlags flag);

        /// <summary>
        /// Returns int rather than TransmissionType, so callers cast to compare.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern int TransmissionAdapter_GetTransmissionType(IntPtr self);
        #endregion

        #region Functionality

        /// <summary>
        /// Zero means no native object is bound, either not yet or already destroyed.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self;

        /// <summary>
        /// Makes Dispose idempotent, so the native destructor runs at most once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Leaves self zero, so every API call throws until InitSelf supplies a pointer.
        /// </summary>
        internal Transmission()
        {
        }

        internal Transmission(IntPtr _self)
        {
            InitSelf(_self);
        }

        /// <summary>
        /// Once bound, this wrapper's disposal destructs whatever object the pointer refers to.
        /// </summary>
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }

        /// <summary>
        /// Abstract, so every concrete subclass must supply its own native construction.
        /// </summary>
        internal abstract void ConstructNative([MarshalAs(UnmanagedType.I1)] bool aquire_id);

        /// <summary>
        /// Explicit implementation; the API members below read the pointer through this cast.
        /// </summary>
        [DoNotSerialize]
        IntPtr INativeReference.Self => self;

        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        // Deconstruction may be either triggered by the object-gc or by the user-code
        protected event Action Disposing;
        /// <summary>
        /// Zeroing after destruct makes later calls fail the zero check instead of reaching freed
        /// native memory.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                TransmissionAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// SuppressFinalize stops the finalizer from running after an explicit dispose has already
        /// released the handle.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Routes through the explicit interface method so both entry points share one disposal
        /// path.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// When disposing is false, the call comes from the finalizer, so the Disposing event is
        /// skipped. CloseHandle runs in both cases because the GC does not reclaim native memory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The null-conditional makes this a no-op when no handler is subscribed.
                    Disposing?.Invoke();
                }

                CloseHandle();

                disposed = true;
            }
        }

        /// <summary>
        /// Backstop for wrappers never disposed, which would otherwise leave their native object
        /// undestroyed.
        /// </summary>
        ~Transmission()
        {
            Dispose(false);
        }
        #region External API calls

        /// <summary>
        /// Returns nothing; like every member below, it throws when the pointer is zero, e.g. after
        /// Dispose.
        /// </summary>
        public void AquireID()
        {
            if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

            TransmissionAdapter_AquireID(((INativeReference)this).Self);
        }

        public void SetFlag(TransmissionFlags flag, [MarshalAs(UnmanagedType.I1)] bool value)
        {
            if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

            // The bool crosses the boundary as one byte, matching the I1 marshalling on the
            // import.
            TransmissionAdapter_SetFlag(((INativeReference)this).Self, flag, value);
        }
        public bool IsFlagSet(TransmissionFlags flag)
        {
            // This initial false is never returned, because the zero check throws first.
            bool _result = false;
            if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

            _result = TransmissionAdapter_IsFlagSet(((INativeReference)this).Self, flag);

            return _result;
        }

        public int GetTransmissionType()
        {
            // Its default is likewise unreachable, since any returned value comes from the native
            // call.
            int _result = 0;
            if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

            _result = TransmissionAdapter_GetTransmissionType(((INativeReference)this).Self);

            return _result;
        }
        #endregion External API calls
        #region External Properties

        /// <summary>
        /// The ID lives only on the native side, so each get and set crosses the interop boundary.
        /// </summary>
        public uint ID
        {
            get
            {
                if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

                return TransmissionAdapter_GetID(((INativeReference)this).Self);
            }
            set
            {
                if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

                TransmissionAdapter_SetID(((INativeReference)this).Self, value);
            }
        }



        /// <summary>
        /// Works on the whole bit set, e.g. assigning Response | ResponseStatus passes 3 to the
        /// native setter.
        /// </summary>
        public TransmissionFlags Flags
        {
            get
            {
                if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

                return TransmissionAdapter_GetFlags(((INativeReference)this).Self);
            }
            set
            {
                if (((INativeReference)this).Self == IntPtr.Zero) { throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); }

                TransmissionAdapter_SetFlags(((INativeReference)this).Self, value);
            }
        }
        #endregion External Properties
        #endregion Functionality
    }
}
