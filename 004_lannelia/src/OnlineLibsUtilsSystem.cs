/*
 * Wraps a native online-system object and forwards each query to a native export, passing the
 * handle held by the OnlineSystem base. Text results come back as native char pointers and are
 * read into managed strings with Marshal.PtrToStringAnsi. The connectivity type and the logging
 * flag come back as plain values. Both enums cross the boundary as numbers, so their values have
 * to stay in step with the native side.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
    public class OnlineLibsUtilsSystem : OnlineSystem {
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern OnlineLibsUtilsSystem.ConnectivityType OnlineLibsUtilsSystem_GetConnectivityType(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr OnlineLibsUtilsSystem_GetCountryCode(IntPtr self);
        
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr OnlineLibsUtilsSystem_GetCountryCodeBySource(IntPtr self, OnlineLibsUtilsSystem.CountryCodeSource source);
        
        /// <summary>
        /// The I1 return attribute reads the native result as a single byte; without it the
        /// marshaller would expect a four-byte Win32 BOOL.
        /// </summary>
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool OnlineLibsUtilsSystem_EnableLogging(IntPtr self);
        /// <summary>
        /// The pointer is handed to OnlineSystem, which destroys it when this object is disposed or
        /// finalized.
        /// </summary>
        public OnlineLibsUtilsSystem(System.IntPtr _self) : 
                base(_self) {
        }
        
        public OnlineLibsUtilsSystem.ConnectivityType GetConnectivityType() {
            return OnlineLibsUtilsSystem_GetConnectivityType(((reactor.INativeReference)(this)).Self);
        }
        
        public string GetCountryCode() {
            // PtrToStringAnsi returns null when the native side gives back a null pointer, so
            // callers can get null rather than an empty string.
            return Marshal.PtrToStringAnsi(OnlineLibsUtilsSystem_GetCountryCode(((reactor.INativeReference)(this)).Self));
        }
        
        public string GetCountryCodeBySource(OnlineLibsUtilsSystem.CountryCodeSource source) {
            return Marshal.PtrToStringAnsi(OnlineLibsUtilsSystem_GetCountryCodeBySource(((reactor.INativeReference)(this)).Self, source));
        }
        
        public bool EnableLogging() {
            return OnlineLibsUtilsSystem_EnableLogging(((reactor.INativeReference)(this)).Self);
        }
        public enum ConnectivityType {
            NOT_IMPLEMENTED = 0,
            NO_CONNECTIVITY = 1,
            UNKNOWN_CONNECTIVITY = 2,
            _2G_CONNECTIVITY = 3,
            _3G_CONNECTIVITY = 4,
            _4G_CONNECTIVITY = 5,
            BLUETOOTH_CONNECTIVITY = 6,
            ETHERNET_CONNECTIVITY = 7,
            LOCAL_ACCESS_CONNECTIVITY = 8,
            MOBILE_CONNECTIVITY = 9,
            WIFI_CONNECTIVITY = 10,
            WIMAX_CONNECTIVITY = 11,
        }
        /// <summary>
        /// Where a country code is read from; the numbers are part of the native contract.
        /// </summary>
        public enum CountryCodeSource {
            DEVICE = 0,
            NETWORK = 1,
        }
    }
}
