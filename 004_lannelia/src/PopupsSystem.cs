/*
 * Connects native pop-up views to managed code. ShowPopUpsView and the two layout setters pass
 * their strings straight through. RegisterPopupsCallback installs the static PopupsCallback
 * together with a GCHandle pointer supplied by the caller. PopupsCallback turns that pointer back
 * into an Action<string, bool, PopupState> and runs it. The handle is never freed here, so it
 * stays valid for every later event and the caller keeps ownership of it.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
    public class PopupsSystem : OnlineSystem
    {
		/// <summary>
		/// Values are implicitly numbered SHOWN = 0, CLOSED = 1 and REDIRECT = 2, and the callback
		/// receives them as that int.
		/// </summary>
		public enum PopupState {
			SHOWN = 0,
			CLOSED,
			REDIRECT
		}

		public delegate void PopupsHandler(object sender, string redirectMsg, bool isAnimated, PopupState state);

        public delegate void CB_POPUPS(string redirectMessage, bool isAnimated, PopupState state, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int PopupsSystem_ShowPopUpsView(IntPtr self, string url, string crmData);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void PopupsSystem_SetDefaultLayout(IntPtr self, string jsonPopUpPosition);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void PopupsSystem_SetDefaultAnimatedLayout(IntPtr self, string jsonPopUpPosition);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void PopupsSystem_RegisterCallback(IntPtr self, CB_POPUPS cb, IntPtr del);

		/// <summary>
		/// del must come from GCHandle.ToIntPtr on an Action&lt;string, bool, PopupState&gt;; the
		/// method group PopupsCallback becomes a new CB_POPUPS delegate here.
		/// </summary>
		public void RegisterPopupsCallback(IntPtr del){
			this.RegisterCallback(PopupsCallback, del);
        }

		/// <summary>
		/// If the handle's target is not that Action type, the as-cast yields null and Invoke
		/// throws a NullReferenceException inside the callback.
		/// </summary>
		[MonoPInvokeCallback(typeof(CB_POPUPS))]
        public static void PopupsCallback(string redirectMsg, bool isAnimated, PopupState state, IntPtr del) {
            // GCHandle.FromIntPtr(del) get action handle to system
            // Target get action
            // invoke action
            (GCHandle.FromIntPtr(del).Target as Action<string, bool, PopupState>).Invoke(redirectMsg, isAnimated, state);
		}

        private static CB_POPUPS s_RegisterCallbackCB_POPUPS_System_IntPtr_PopupsSystem_CB_POPUPS;

		public PopupsSystem(IntPtr _self) : base(_self)
		{}

		public int ShowPopUpsView(string url, string crmData)
        {
			
			return PopupsSystem_ShowPopUpsView(this.Self, url, crmData);
		}
        /// <summary>
        /// Changes the way social pop up appears on screen with relative positions and sizes.
        /// </summary>
        /// <param name="jsonPopUpPosition">Json position.</param>
        public void SetDefaultLayout(string jsonPopUpPosition)
        {
            PopupsSystem_SetDefaultLayout(this.Self, jsonPopUpPosition);
        }
        /// <summary>
        /// Changes the way social pop up appears on screen with normalized coordinates and size.
        /// </summary>
        /// <param name="jsonPopUpPosition">Json position.</param>
        public void SetDefaultAnimatedLayout(string jsonPopUpPosition)
        {
            PopupsSystem_SetDefaultAnimatedLayout(this.Self, jsonPopUpPosition);
        }

        /// <summary>
        /// Storing cb in the static field keeps it from being garbage-collected while native code
        /// holds its function pointer; registering again replaces it.
        /// </summary>
        void RegisterCallback(CB_POPUPS cb, IntPtr del) {
			s_RegisterCallbackCB_POPUPS_System_IntPtr_PopupsSystem_CB_POPUPS = cb;
            PopupsSystem_RegisterCallback(this.Self, cb, del);
        }
    }
}
