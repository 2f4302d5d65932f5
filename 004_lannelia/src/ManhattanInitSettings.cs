/*
 * Wraps a native settings object whose values are read and written on the native side on every
 * property access, with nothing cached in managed fields. Instances are only created around an
 * existing pointer, and the wrapper destructs that object when disposed or finalized. Two
 * properties share the three-level DeviceQualityConfig enum, which crosses the interop boundary as
 * its integer value.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
    public class ManhattanInitSettings : IDisposable, INativeReference
    {
        /// <summary>
        /// No explicit values are given, so LOW is 0, MEDIUM 1 and HIGH 2. The underlying type is
        /// int, and those integers are what the native functions send and receive.
        /// </summary>
        public enum DeviceQualityConfig {
            LOW,
            MEDIUM,
            HIGH
        }

        [DoNotSerialize]
        private IntPtr self;
        /// <summary>
        /// Guards Dispose2 so that its body runs only once.
        /// </summary>
        private bool disposed;

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_Destruct(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ManhattanInitSettings.DeviceQualityConfig ManhattanInitSettings_GetThreadPoolConfiguration(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_SetThreadPoolConfiguration(IntPtr self, ManhattanInitSettings.DeviceQualityConfig config);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ManhattanInitSettings.DeviceQualityConfig ManhattanInitSettings_GetDecompressionConfiguration(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_SetDecompressionConfiguration(IntPtr self, ManhattanInitSettings.DeviceQualityConfig config);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint ManhattanInitSettings_GetMaxRangeSizeInBytes(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_SetMaxRangeSizeInBytes(IntPtr self, uint val);

        /// <summary>
        /// Bool results and arguments use a one-byte representation instead of the default
        /// four-byte BOOL.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ManhattanInitSettings_GetBandwidthMeasurementActive(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_SetBandwidthMeasurementActive(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool val);

        /// <summary>
        /// The threshold crosses as a double, so fractional kilobyte values pass through unchanged.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double ManhattanInitSettings_GetBandwidthThresholdInKB(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_SetBandwidthThresholdInKB(IntPtr self, double val);

        /// <summary>
        /// The idle timeout is an unsigned 64-bit value, so negatives cannot be expressed, and 0 is
        /// passed through as is.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong ManhattanInitSettings_GetIdleTimeoutInSec(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ManhattanInitSettings_SetIdleTimeoutInSec(IntPtr self, ulong val);

        [DoNotSerialize]
        IntPtr INativeReference.Self {
            get {
                return this.self;
            }
        }
        /// <summary>
        /// Invoked only on explicit Dispose, before the native destruct, so handlers may still
        /// touch the settings.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// The only constructor: the class never creates its native object itself, and it destructs
        /// the pointer it is given.
        /// </summary>
        public ManhattanInitSettings(IntPtr _self) {
            this.InitSelf(_self);
        }

        /// <summary>
        /// Only stores the pointer. CloseHandle destructs whichever pointer is held when it runs.
        /// </summary>
        public void InitSelf(IntPtr _self) {
            this.self = _self;
        }

        public IntPtr GetCPlusPlusInstance() {
            return this.self;
        }

        /// <summary>
        /// Zeroing the pointer after the destruct call means a second call does nothing.
        /// </summary>
        private void CloseHandle() {
            if (this.self != IntPtr.Zero) {
                ManhattanInitSettings.ManhattanInitSettings_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose() {
            this.Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose() {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// disposing is true from Dispose and false from the finalizer. Handlers run only in the
        /// first case, and the native object is destructed in both.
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
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~ManhattanInitSettings() {
            this.Dispose2(false);
        }

        /// <summary>Sets the thread pool configuration for the current device</summary>
        public ManhattanInitSettings.DeviceQualityConfig ThreadPoolConfiguration {
            // The setter does no range check on the managed side; the integer behind the enum is
            // passed to native code as is.
            get {
                return ManhattanInitSettings.ManhattanInitSettings_GetThreadPoolConfiguration(((INativeReference)this).Self);
            }
            set {
                ManhattanInitSettings.ManhattanInitSettings_SetThreadPoolConfiguration(((INativeReference)this).Self, value);
            }
        }

        /// <summary>Gets or sets the amount of time the service can be inactive before deactivating</summary>
        public ulong IdleTimeoutInSec {
            get {
                return ManhattanInitSettings.ManhattanInitSettings_GetIdleTimeoutInSec(((INativeReference)this).Self);
            }
            set {
                ManhattanInitSettings.ManhattanInitSettings_SetIdleTimeoutInSec(((INativeReference)this).Self, value);
            }
        }

        /// <summary>Sets the thread pool configuration for (de)compression</summary>
        public ManhattanInitSettings.DeviceQualityConfig DecompressionConfiguration {
            get {
                return ManhattanInitSettings.ManhattanInitSettings_GetDecompressionConfiguration(((INativeReference)this).Self);
            }
            set {
                ManhattanInitSettings.ManhattanInitSettings_SetDecompressionConfiguration(((INativeReference)this).Self, value);
            }
        }

        /// <summary>
        /// Both accessors forward the double unchanged in each direction.
        /// </summary>
        public double BandwidthThresholdInKB {
            get {
                return ManhattanInitSettings.ManhattanInitSettings_GetBandwidthThresholdInKB(((INativeReference)this).Self);
            }
            set {
                ManhattanInitSettings.ManhattanInitSettings_SetBandwidthThresholdInKB(((INativeReference)this).Self, value);
            }
        }

        /// <summary>Whether to measure network speed</summary>
        public bool BandwidthMeasurementActive {
            get {
                return ManhattanInitSettings.ManhattanInitSettings_GetBandwidthMeasurementActive(((INativeReference)this).Self);
            }
            set {
                ManhattanInitSettings.ManhattanInitSettings_SetBandwidthMeasurementActive(((INativeReference)this).Self, value);
            }
        }

        /// <summary>The maximum size of a range in bytes for any request</summary>
        public uint MaxRangeSizeInBytes {
            get {
                return ManhattanInitSettings.ManhattanInitSettings_GetMaxRangeSizeInBytes(((INativeReference)this).Self);
            }
            set {
                ManhattanInitSettings.ManhattanInitSettings_SetMaxRangeSizeInBytes(((INativeReference)this).Self, value);
            }
        }
    }
}
