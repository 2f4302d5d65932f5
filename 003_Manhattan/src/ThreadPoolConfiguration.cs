/*
 * Holds two ThreadPool slots, named Download and Decompression, inside a native configuration
 * object from nativeengine.dll. It can be built empty, from two existing ThreadPool handles, or
 * from the Low, Medium and High presets, which return null if native code yields a zero pointer.
 * The two properties convert between ThreadPool wrappers and raw handles in both directions:
 * setters pass the given pool's handle, and getters wrap whatever pointer comes back in a new
 * ThreadPool. As in the other wrappers, once disposal zeroes the pointer, every property accessor
 * throws NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class ThreadPoolConfiguration : IDisposable, INativeReference
    {
        #region PrivateCPlusPlusMethods
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ThreadPoolConfigurationAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_Construct_();
        /// <summary>
        /// Takes the two pools' native handles, in download then decompression order.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_Construct_ThreadPoolAdapter_ThreadPoolAdapter(IntPtr i_download, IntPtr i_decompression);
        /// <summary>
        /// The three preset entry points take no arguments and return a new native pointer or zero.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_Low();
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_Medium();
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_High();
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ThreadPoolConfigurationAdapter_SetDownload(IntPtr self, IntPtr i_download);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_GetDownload(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ThreadPoolConfigurationAdapter_SetDecompression(IntPtr self, IntPtr i_decompression);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolConfigurationAdapter_GetDecompression(IntPtr self);
        #endregion // PrivateCPlusPlusMethods

        #region PrivateMembers
        /// <summary>
        /// IntPtr.Zero marks a released configuration, and the property accessors refuse to run on
        /// it.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self;
        /// <summary>
        /// Ensures the release path in Dispose2 executes at most once.
        /// </summary>
        private bool disposed = false;

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }
        #endregion // PrivateMembers

        #region DisposeManagedResources
        /// <summary>
        /// Fires only during explicit disposal, before CloseHandle.
        /// </summary>
        protected event Action Disposing;
        #endregion // DisposeManagedResources

        #region PrivateConstructors
        /// <summary>
        /// Used by the presets, which screen out zero pointers before calling it.
        /// </summary>
        internal ThreadPoolConfiguration(IntPtr _self)
        {
            InitSelf(_self);
        }
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }
        #endregion // PrivateConstructors

        #region PrivateMethods
        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }
        /// <summary>
        /// The zero check and reset together make a repeated release call do nothing.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                ThreadPoolConfigurationAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        #endregion // PrivateMethods

        #region IDisposable
        /// <summary>
        /// Releases through the disposing path and then removes this object from finalization.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Only explicit disposal raises Disposing; the finalizer passes false and just releases
        /// the pointer.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    var handler = Disposing;
                    // The event was copied to a local first, so it cannot become null between this
                    // check and the call.
                    if (handler != null)
                    {
                        handler();
                    }
                }
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Runs only when Dispose was skipped.
        /// </summary>
        ~ThreadPoolConfiguration()
        {
            Dispose2(false);
        }
        #endregion // IDisposable

        #region Constructors
        #region DefaultConstructor
        /// <summary>
        /// Virtual and invoked from the constructor, so a derived override runs before the derived
        /// constructor's body; the result is stored without a zero check.
        /// </summary>
        internal virtual void ConstructNative()
        {
            InitSelf(ThreadPoolConfigurationAdapter_Construct_());
        }
        public ThreadPoolConfiguration()
        {
            ConstructNative();
        }
        #endregion // DefaultConstructor
        #region ConstructorDefinitionpublic ThreadPoolConfiguration(ThreadPool download, ThreadPool decompression)

        /// <summary>
        /// A null pool throws NullReferenceException when its handle is read, before the native
        /// call. Only the two handles are passed on, and this object keeps no field for either
        /// ThreadPool.
        /// </summary>
        internal virtual void ConstructNative(ThreadPool i_download, ThreadPool i_decompression)
        {
            InitSelf(ThreadPoolConfigurationAdapter_Construct_ThreadPoolAdapter_ThreadPoolAdapter(i_download.GetCPlusPlusInstance(), i_decompression.GetCPlusPlusInstance()));
        }
        public ThreadPoolConfiguration(ThreadPool i_download, ThreadPool i_decompression)
        {
            ConstructNative(i_download, i_decompression);
        }
        #endregion // ConstructorDefinitionpublic ThreadPoolConfiguration(ThreadPool download, ThreadPool decompression)
        #endregion // Constructors

        #region ExposedMethods
        #region Low
        /// <summary>
        /// Each call returns a new wrapper, so two calls give two separate objects and each needs
        /// its own disposal.
        /// </summary>
        public static ThreadPoolConfiguration Low()
        {
            IntPtr cPlusPlusReturn = new IntPtr();
            cPlusPlusReturn = ThreadPoolConfigurationAdapter_Low();

            if(cPlusPlusReturn == IntPtr.Zero)
            {
                return null;
            }
            return new ThreadPoolConfiguration(cPlusPlusReturn);
        }
        #endregion // Low
        #region Medium
        /// <summary>
        /// Follows the same pattern as Low: null for a zero pointer, otherwise a new wrapper.
        /// </summary>
        public static ThreadPoolConfiguration Medium()
        {
            IntPtr cPlusPlusReturn = new IntPtr();
            cPlusPlusReturn = ThreadPoolConfigurationAdapter_Medium();

            if(cPlusPlusReturn == IntPtr.Zero)
            {
                return null;
            }
            return new ThreadPoolConfiguration(cPlusPlusReturn);
        }
        #endregion // Medium
        #region High
        /// <summary>
        /// Follows the same pattern as Low, using the High preset entry point.
        /// </summary>
        public static ThreadPoolConfiguration High()
        {
            IntPtr cPlusPlusReturn = new IntPtr();
            cPlusPlusReturn = ThreadPoolConfigurationAdapter_High();

            if(cPlusPlusReturn == IntPtr.Zero)
            {
                return null;
            }
            return new ThreadPoolConfiguration(cPlusPlusReturn);
        }
        #endregion // High
        #endregion // ExposedMethods

        #region Properties
        #region Download
        public ThreadPool Download
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // A zero pointer maps to null. Otherwise a new ThreadPool wraps the pointer, so
                // two reads give two distinct managed objects.
                IntPtr cPlusPlusReturn = ThreadPoolConfigurationAdapter_GetDownload(((INativeReference)this).Self);
                if (cPlusPlusReturn == IntPtr.Zero)
                {
                    return null;
                }
                return new ThreadPool(cPlusPlusReturn);
            }
            set
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // A null value throws NullReferenceException when its handle is read. A pool that
                // was already disposed hands over IntPtr.Zero, because GetCPlusPlusInstance has no
                // guard.
                ThreadPoolConfigurationAdapter_SetDownload(((INativeReference)this).Self, value.GetCPlusPlusInstance());
            }
        }
        #endregion // Download
        #region Decompression
        public ThreadPool Decompression
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // Works like the Download getter: null for zero, and a new wrapper on each read.
                IntPtr cPlusPlusReturn = ThreadPoolConfigurationAdapter_GetDecompression(((INativeReference)this).Self);
                if (cPlusPlusReturn == IntPtr.Zero)
                {
                    return null;
                }
                return new ThreadPool(cPlusPlusReturn);
            }
            set
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // Like the Download setter, this reads the handle from value with no null or
                // released check.
                ThreadPoolConfigurationAdapter_SetDecompression(((INativeReference)this).Self, value.GetCPlusPlusInstance());
            }
        }
        #endregion // Decompression
        #endregion // Properties
    }
}
