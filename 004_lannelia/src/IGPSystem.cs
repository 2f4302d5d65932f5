/*
 * Lets managed code trigger a native action and receive an integer status through a callback
 * registered with nativeengine.dll.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
    public class IGPSystem : OnlineSystem
    {
        public delegate void CB_IGP_FreeGamesStatusChanged(int status);

        /// <summary>
        /// Holds the last registered delegate, so the garbage collector cannot reclaim it while
        /// native code holds only the marshalled function pointer. The field is static, so one slot
        /// is shared by all instances.
        /// </summary>
        private static IGPSystem.CB_IGP_FreeGamesStatusChanged s_RegisterIGPFreeGamesStatusChangedCB_IGP_FreeGamesStatusChanged_IGPSystem_CB_IGP_FreeGamesStatusChanged;

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGPSystem_LaunchIGP(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGPSystem_RegisterIGPFreeGamesStatusChanged(IntPtr self, IGPSystem.CB_IGP_FreeGamesStatusChanged cb);

        public IGPSystem(IntPtr _self) : base(_self) {
        }

        public void LaunchIGP() {
            IGPSystem.IGPSystem_LaunchIGP(((INativeReference)this).Self);
        }

        public void RegisterIGPFreeGamesStatusChanged(IGPSystem.CB_IGP_FreeGamesStatusChanged cb) {
            // Storing the delegate before registering keeps it reachable from the moment native
            // code receives it.
            IGPSystem.s_RegisterIGPFreeGamesStatusChangedCB_IGP_FreeGamesStatusChanged_IGPSystem_CB_IGP_FreeGamesStatusChanged = cb;
            IGPSystem.IGPSystem_RegisterIGPFreeGamesStatusChanged(((INativeReference)this).Self, cb);
        }
    }
}
