/*
 * Holds a native installation-settings object that carries optional download and decompression
 * configurations. The public constructor creates the native object through ConstructNative, while
 * the internal constructor wraps a pointer obtained elsewhere; both store it in the same field.
 * The two properties pass that pointer to native getter and setter functions. On the way in they
 * turn a wrapper into its raw pointer, and on the way out they turn a raw pointer into a new
 * wrapper, with null standing for zero in both directions. Dispose or the finalizer releases the
 * native object once, and any property access after that throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Manhattan
{
    /// <summary>
    /// Provides detailed settings used in installation process of all assets in an Asset Set.
    /// </summary>
    public class InstallationSettings : System.IDisposable, INativeReference
    {
        #region IDisposable support
        /// <summary>
        /// Set at the end of Dispose2, so repeated Dispose calls or a later finalizer call do
        /// nothing.
        /// </summary>
        private bool disposed = false;
        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get
            {
                return this.self;
            }
        }
        /// <summary>
        /// Zero until ConstructNative or InitSelf stores a pointer, and zero again after
        /// CloseHandle releases it.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationSettingsAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationSettingsAdapter_Construct_();
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationSettingsAdapter_SetDownloadSettings(IntPtr self, System.IntPtr i_value);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationSettingsAdapter_GetDownloadSettings(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationSettingsAdapter_SetDecompressionSettings(IntPtr self, System.IntPtr i_value);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr InstallationSettingsAdapter_GetDecompressionSettings(IntPtr self);
        /// <summary>
        /// Raised from an explicit Dispose only, before the native object is destroyed.
        /// </summary>
        protected event System.Action Disposing;
        /// <summary>
        /// Wraps an existing native pointer without calling the native constructor. The pointer
        /// still passes to CloseHandle on disposal.
        /// </summary>
        internal InstallationSettings(IntPtr _self)
        {
            InitSelf(_self);
        }
        internal void InitSelf(IntPtr _self)
        {
            this.self = _self;
        }
        internal IntPtr GetCPlusPlusInstance()
        {
            return this.self;
        }
        private void CloseHandle()
        {
            if (this.self != System.IntPtr.Zero)
            {
                // Destroys the native object once; zeroing the field afterwards makes the
                // properties throw instead of using freed memory.
                InstallationSettingsAdapter_Destruct(this.self);
                this.self = System.IntPtr.Zero;
            }
        }
        void System.IDisposable.Dispose()
        {
            this.Dispose2(true);
            // Suppresses the finalizer because the native object has already been released.
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases all unmanaged and managed resources.
        /// Calls <see cref="Dispose2"/>
        /// </summary>
        public void Dispose()
        {
            (this as System.IDisposable).Dispose();
        }
        /// <summary>
        /// Releases unmanaged resources and optionally releases managed resources.
        /// Disposes this object's unmanaged C++ memory.
        /// <param name="disposing">Set to <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!this.disposed)
            { // ensure idempotence
                if (disposing)
                {
                    if (this.Disposing != null)
                    {
                        this.Disposing();
                    }
                }
                this.CloseHandle();
                this.disposed = true;
            }
        }
        ~InstallationSettings()
        {
            // With disposing false, the Disposing event is skipped, but the native settings object
            // is still destroyed.
            Dispose2(false);
        }
        /// <summary>
        /// This method is virtual so a subclass can create a different native object. Because the
        /// public constructor calls it, an override runs before the subclass constructor body has
        /// executed.
        /// </summary>
        internal virtual void ConstructNative()
        {
            // The address returned by the native constructor becomes the pointer that CloseHandle
            // later destroys.
            InitSelf(InstallationSettingsAdapter_Construct_());
        }
        #endregion
        /// <summary>
        /// Constructor of the Installation settings.
        /// </summary>
        public InstallationSettings()
        {
            ConstructNative();
        }
        /// <summary>
        /// Configuration of the download configuration. To use the default one, set to nullptr.
        /// </summary>
        public Manhattan.DownloadConfiguration DownloadSettings
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // Reads the download configuration pointer that the native settings currently
                // hold. Zero maps to null, which the summary ties to the default configuration.
                System.IntPtr __result0 = InstallationSettingsAdapter_GetDownloadSettings(((INativeReference)this).Self);
                if (__result0 == System.IntPtr.Zero)
                {
                    return null;
                }
                // A new wrapper is built on each get, so reading the property twice gives two
                // distinct objects, and comparing them by reference fails.
                return new Manhattan.DownloadConfiguration(__result0);
            }
            set
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // A null value is sent as a zero pointer, the case the summary describes as using
                // the default. Otherwise the wrapper's own native address is passed, and no copy
                // is made on the C# side.
                InstallationSettingsAdapter_SetDownloadSettings(((INativeReference)this).Self, value == null ? System.IntPtr.Zero : value.GetCPlusPlusInstance());
            }
        }
        /// <summary>
        /// Configuration of the decompression configuration. To use the default one, set to nullptr.
        /// </summary>
        public Manhattan.DecompressionConfiguration DecompressionSettings
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // Same pattern as the download getter: a zero pointer means no configuration is
                // set, and null is returned.
                System.IntPtr __result0 = InstallationSettingsAdapter_GetDecompressionSettings(((INativeReference)this).Self);
                if (__result0 == System.IntPtr.Zero)
                {
                    return null;
                }
                return new Manhattan.DecompressionConfiguration(__result0);
            }
            set
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                // Null becomes a zero pointer; otherwise the decompression wrapper's native
                // address is handed over unchanged.
                InstallationSettingsAdapter_SetDecompressionSettings(((INativeReference)this).Self, value == null ? System.IntPtr.Zero : value.GetCPlusPlusInstance());
            }
        }
    }
}
