/*
 * Wraps a native decompression-settings object, held as a raw pointer, in a disposable C# class.
 * Instances come either from the public constructors, which call the virtual ConstructNative
 * overloads to create a new native object, or from the static Low, Medium and High factories,
 * which adopt a pointer returned by the native library through the internal constructor. The three
 * ulong properties pass each get and set to native accessors once the pointer is checked to be
 * non-zero. Dispose and the finalizer both go through Dispose2, which destroys the native object
 * once and zeroes the pointer, so later property access throws.
 */
namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;

    public class DecompressionConfiguration : IDisposable, INativeReference
    {
        /// <summary>
        /// Called only from CloseHandle, which zeroes the pointer afterwards so the same native
        /// object is never destroyed twice.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DecompressionConfigurationAdapter_Destruct(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DecompressionConfigurationAdapter_Construct_();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DecompressionConfigurationAdapter_Construct_UInt64_UInt64_UInt64(ulong i_inputBufferSize, ulong i_outputBufferSize, ulong i_defaultProgressThresholdInBytes);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DecompressionConfigurationAdapter_SetInputBufferSize(IntPtr self, ulong i_value);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong DecompressionConfigurationAdapter_GetInputBufferSize(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DecompressionConfigurationAdapter_SetOutputBufferSize(IntPtr self, ulong i_value);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong DecompressionConfigurationAdapter_GetOutputBufferSize(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DecompressionConfigurationAdapter_SetProgressThresholdInBytes(IntPtr self, ulong i_value);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong DecompressionConfigurationAdapter_GetProgressThresholdInBytes(IntPtr self);

        /// <summary>
        /// Each preset entry point returns a pointer to a new native object; the factories below
        /// turn a zero result into null.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DecompressionConfigurationAdapter_Low();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DecompressionConfigurationAdapter_Medium();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DecompressionConfigurationAdapter_High();
        /// <summary>
        /// Exposes the raw pointer through the interface; every property reads the pointer through
        /// this accessor rather than through the field.
        /// </summary>
        [DoNotSerialize]
        IntPtr INativeReference.Self => self;

        [DoNotSerialize]
        IntPtr
            self;
        /// <summary>
        /// Set at the end of the first Dispose2 call so that any later call, whether explicit or
        /// from the finalizer, does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Raised only on explicit disposal, before the native object is destroyed, so handlers can
        /// still use the native object.
        /// </summary>
        protected event Action Disposing;
        /// <summary>
        /// Adopts an existing native pointer without constructing one; this instance then destroys
        /// it when disposed or finalized.
        /// </summary>
        internal DecompressionConfiguration(IntPtr _self)
        {
            InitSelf(_self);
        }

        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }
        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        /// <summary>
        /// Resets the pointer to zero after destruction, which makes the property guards throw on
        /// any later access.
        /// </summary>
        private void CloseHandle()
        {
            if(self != IntPtr.Zero)
            {
                DecompressionConfigurationAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose2(true);
            // After an explicit dispose the native object is already gone, so the finalizer is
            // taken off the queue.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public entry point that goes through the explicit interface implementation, so both
        /// routes share one path.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        protected virtual void Dispose2(bool disposing)
        {
            if(!disposed)
            {
                if(disposing)
                {
                    // The handler list is copied to a local first, so a handler removed between
                    // the null check and the call cannot cause a call on null.
                    Action disposeEvent = Disposing;
                    if(disposeEvent != null)
                    {
                        disposeEvent();
                    }
                }

                // Runs on both the explicit and the finalizer path, because the native memory must
                // be released either way; only the event is skipped during finalization.
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Safety net for instances never disposed: releases the native object without raising
        /// Disposing.
        /// </summary>
        ~DecompressionConfiguration()
        {
            Dispose2(false);
        }

        /// <summary>
        /// Virtual and called from the constructor, so an override in a derived class runs before
        /// that class's own constructor body.
        /// </summary>
        internal virtual void ConstructNative()
        {
            InitSelf(DecompressionConfigurationAdapter_Construct_());
        }

        public DecompressionConfiguration() : 
                base()
        {
            ConstructNative();
        }
        internal virtual void ConstructNative(ulong i_inputBufferSize, ulong i_outputBufferSize, ulong i_defaultProgressThresholdInBytes)
        {
            InitSelf(DecompressionConfigurationAdapter_Construct_UInt64_UInt64_UInt64(i_inputBufferSize, i_outputBufferSize, i_defaultProgressThresholdInBytes));
        }

        /// <summary>
        /// The three sizes are passed straight to the native constructor; no range checks are done
        /// on the managed side.
        /// </summary>
        public DecompressionConfiguration(ulong i_inputBufferSize, ulong i_outputBufferSize, ulong i_defaultProgressThresholdInBytes) : 
                base()
        {
            ConstructNative(i_inputBufferSize, i_outputBufferSize, i_defaultProgressThresholdInBytes);
        }

        public static DecompressionConfiguration Low()
        {
            IntPtr
            tmpOf_self = default(IntPtr);
            tmpOf_self = DecompressionConfigurationAdapter_Low();
            // A zero pointer from the library yields null instead of a wrapper, so callers must
            // check the result before use.
            if(tmpOf_self == IntPtr.Zero)
            
                return null;
            
            return new DecompressionConfiguration(tmpOf_self);
        }

        public static DecompressionConfiguration Medium()
        {
            IntPtr
            tmpOf_self = default(IntPtr);
            tmpOf_self = DecompressionConfigurationAdapter_Medium();
            if(tmpOf_self == IntPtr.Zero)
            
                return null;
            
            return new DecompressionConfiguration(tmpOf_self);
        }

        public static DecompressionConfiguration High()
        {
            IntPtr
            tmpOf_self = default(IntPtr);
            tmpOf_self = DecompressionConfigurationAdapter_High();
            if(tmpOf_self == IntPtr.Zero)
            
                return null;
            
            return new DecompressionConfiguration(tmpOf_self);
        }

        public ulong InputBufferSize
        {
            get {
            
                // After Dispose the pointer is zero, so reading a property throws
                // NullReferenceException with this message instead of passing a null pointer into
                // native code.
                if(((INativeReference)this).Self == IntPtr.Zero)
                
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                return DecompressionConfigurationAdapter_GetInputBufferSize(((INativeReference)this).Self);
            }
            set
            {
            
                // The same guard protects the setter; a disposed instance rejects writes as well
                // as reads.
                if(((INativeReference)this).Self == IntPtr.Zero)
                
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                DecompressionConfigurationAdapter_SetInputBufferSize(((INativeReference)this).Self, value);
            }
        }

        public ulong OutputBufferSize
        {
            get {
            
                if(((INativeReference)this).Self == IntPtr.Zero)
                
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                return DecompressionConfigurationAdapter_GetOutputBufferSize(((INativeReference)this).Self);
            }
            set
            {
            
                if(((INativeReference)this).Self == IntPtr.Zero)
                
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                DecompressionConfigurationAdapter_SetOutputBufferSize(((INativeReference)this).Self, value);
            }
        }

        public ulong ProgressThresholdInBytes
        {
            get {
            
                if(((INativeReference)this).Self == IntPtr.Zero)
                
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                return DecompressionConfigurationAdapter_GetProgressThresholdInBytes(((INativeReference)this).Self);
            }
            set
            {
            
                if(((INativeReference)this).Self == IntPtr.Zero)
                
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                DecompressionConfigurationAdapter_SetProgressThresholdInBytes(((INativeReference)this).Self, value);
            }
        }


    }
}
