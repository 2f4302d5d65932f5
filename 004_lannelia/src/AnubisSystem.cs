/*
 * Wraps the native auto-match and leave-room calls. AnubisAutoMatch hands filters, a user name, a
 * timeout and a managed callback to native code; AnubisLeaveRoom needs only the native pointer.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
    public class AnubisSystem : OnlineSystem
    {
		public delegate void CB_Anubis_bool_string_int_int(bool flip, string str, int num1, int num2);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AnubisSystem_AnubisAutoMatch(IntPtr self, string filters, string userName, int timeout, CB_Anubis_bool_string_int_int cb);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void AnubisSystem_AnubisLeaveRoom(IntPtr self);

        /// <summary>
        /// Holds the latest match callback so the delegate stays reachable while native code may
        /// still call it; a new AnubisAutoMatch call replaces it.
        /// </summary>
        private static CB_Anubis_bool_string_int_int s_AnubisAutoMatchstring_string_int_CB_Anubis_bool_string_int_int_AnubisSystem_CB_Anubis_bool_string_int_int;

		public AnubisSystem(IntPtr _self) : base(_self)
		{
		}

		public int AnubisAutoMatch(string filters, string userName, int timeout, CB_Anubis_bool_string_int_int cb)
		{
			s_AnubisAutoMatchstring_string_int_CB_Anubis_bool_string_int_int_AnubisSystem_CB_Anubis_bool_string_int_int = cb;
			return AnubisSystem_AnubisAutoMatch(this.Self, filters, userName, timeout, cb);
		}

		public void AnubisLeaveRoom()
		{
			AnubisSystem_AnubisLeaveRoom(this.Self);
		}


	}
}
