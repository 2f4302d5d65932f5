/*
 * Adds one native tracking call on top of the OnlineSystem handle and disposal, passing JSON text
 * straight to the native side.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
    public class TrackingSystem : OnlineSystem {
        [DllImport(reactor.Native.DllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void TrackingSystem_AddGLOTEvent(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string eventJson);
        public TrackingSystem(System.IntPtr _self) : 
                base(_self) {
        }
        
        /// <summary>
        /// eventJson is marshalled as ANSI text and is neither parsed nor checked here.
        /// </summary>
        public void AddGLOTEvent(string eventJson) {
            TrackingSystem_AddGLOTEvent(((reactor.INativeReference)(this)).Self, eventJson);
        }
    }
}
