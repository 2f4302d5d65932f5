/*
 * Exposes a set of native display and browser actions to managed code. The class holds no state of
 * its own: the constructor hands the native pointer to OnlineSystem, and each method fetches it
 * back through INativeReference.Self. Each method then passes the pointer, with any argument, to a
 * Cdecl export in nativeengine.dll. None of the calls returns a value.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
    public class IGBSystem : OnlineSystem
    {
        /// <summary>
        /// useExternalBrowser is marshalled as a single byte, matching the attribute on the public
        /// wrapper's parameter.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_ShowGameUpdateVersion(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool useExternalBrowser);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_ShowPrivacyPolicy(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_ShowEULA(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_ShowTermsOfUse(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_ShowCustomerCare(IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_ShowGameReview(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool useExternalBrowser);

        /// <summary>
        /// url has no MarshalAs, so the default DllImport string marshalling applies and the native
        /// side receives a copy of the text, not a managed reference.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_IGBOpenURL(IntPtr self, string url);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IGBSystem_QuitIGB(IntPtr self);

        /// <summary>
        /// Passes the pointer straight to the OnlineSystem constructor; this class keeps no copy of
        /// its own.
        /// </summary>
        public IGBSystem(IntPtr _self) : base(_self) {
        }

        /// <summary>
        /// The external-browser choice is made per call, and nothing is remembered between calls.
        /// </summary>
        public void ShowGameUpdateVersion([MarshalAs(UnmanagedType.I1)]  bool useExternalBrowser) {
            IGBSystem.IGBSystem_ShowGameUpdateVersion(((INativeReference)this).Self, useExternalBrowser);
        }

        /// <summary>Show In App Display for the privacy policy</summary>
        public void ShowPrivacyPolicy() {
            IGBSystem.IGBSystem_ShowPrivacyPolicy(((INativeReference)this).Self);
        }

        /// <summary>Show In App Display for the end user license agreement</summary>
        public void ShowEULA() {
            IGBSystem.IGBSystem_ShowEULA(((INativeReference)this).Self);
        }

        /// <summary>Show In App Display for the terms of use</summary>
        public void ShowTermsOfUse() {
            IGBSystem.IGBSystem_ShowTermsOfUse(((INativeReference)this).Self);
        }

        /// <summary>Show In App Display for the customer care</summary>
        public void ShowCustomerCare() {
            IGBSystem.IGBSystem_ShowCustomerCare(((INativeReference)this).Self);
        }

        /// <summary>Show the game rating</summary>
        public void ShowGameReview([MarshalAs(UnmanagedType.I1)]  bool useExternalBrowser) {
            IGBSystem.IGBSystem_ShowGameReview(((INativeReference)this).Self, useExternalBrowser);
        }

        /// <summary>
        /// Forwards the url as given, with no null or format check on the managed side.
        /// </summary>
        public void IGBOpenURL(string url) {
            IGBSystem.IGBSystem_IGBOpenURL(((INativeReference)this).Self, url);
        }

        /// <summary>Quit IGB</summary>
        public void QuitIGB() {
            IGBSystem.IGBSystem_QuitIGB(((INativeReference)this).Self);
        }
    }
}
