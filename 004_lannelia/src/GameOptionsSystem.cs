/*
 * Exposes the native game-options system to managed code: typed profile-value lookups with
 * defaults, a GPU profile override that can be set, read and removed, and quality or performance
 * checks per profile type. Each wrapper forwards the native handle from INativeReference.Self to a
 * cdecl export of nativeengine.dll. Strings come back in two native calls. The first asks for a
 * size, which becomes the capacity of a StringBuilder. The second receives that builder as an ANSI
 * buffer and writes into it, so the size call must always come first.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia {
public class GameOptionsSystem : OnlineSystem {
	/// <summary>
	/// Each read makes both native calls and builds a new string; nothing is cached between reads.
	/// </summary>
	public string DebugInfo {
		get {
		    // The capacity decides how large an unmanaged buffer the marshaler passes on. The uint
		    // is cast to int unchecked, so a size above int.MaxValue turns negative and the
		    // constructor throws ArgumentOutOfRangeException.
		    StringBuilder builder = new StringBuilder((int)GetDebugInfoSize());
		    GetDebugInfo(builder);
            return builder.ToString();
		}
	}

	/// <summary>
	/// Both native calls get the same option and defaultValue, so the size and the fill describe
	/// the same lookup.
	/// </summary>
	public string GetProfileValueString(string option, string defaultValue) {
        StringBuilder builder = new StringBuilder((int)GetProfileValueStringSize(option, defaultValue));
        GetProfileValueStringInner(option, defaultValue, builder);
        return builder.ToString();
	}

	/// <summary>
	/// Works like GetProfileValueString, but the lookup is keyed only by profileType.
	/// </summary>
	public string GetLoadedProfileName(string profileType) {
        StringBuilder builder = new StringBuilder((int)GetLoadedProfileNameSize(profileType));
        GetLoadedProfileNameInner(profileType, builder);
        return builder.ToString();
	}

	/// <summary>
	/// Takes an existing native pointer and hands it to OnlineSystem unchanged; this class creates
	/// no native object.
	/// </summary>
	public GameOptionsSystem(IntPtr _self) : base(_self) {
	}

	/// <summary>
	/// defaultValue goes across as a single byte, the same as the U1 return. Default bool
	/// marshaling would use a four-byte Win32 BOOL instead.
	/// </summary>
	public bool GetProfileValueBool(string option, [MarshalAs(UnmanagedType.U1)] bool defaultValue) {
		bool __ret = GameOptionsSystem_GetProfileValueBool(((INativeReference)this).Self, option, defaultValue);
		return __ret;
	}

	public int GetProfileValueInt(string option, int defaultValue) {
		int __ret = GameOptionsSystem_GetProfileValueInt(((INativeReference)this).Self, option, defaultValue);
		return __ret;
	}

	public float GetProfileValueFloat(string option, float defaultValue) {
		float __ret = GameOptionsSystem_GetProfileValueFloat(((INativeReference)this).Self, option, defaultValue);
		return __ret;
	}

	/// <summary>
	/// profile is forwarded as a plain int, and no range check is done on the managed side.
	/// </summary>
	public void SetGPUOverriddenProfile(int profile) {
	    GameOptionsSystem_SetGPUOverriddenProfile(((INativeReference)this).Self, profile);
		return  ;
	}

	public int GetGPUOverriddenProfile() {
		int __ret = GameOptionsSystem_GetGPUOverriddenProfile(((INativeReference)this).Self);
		return __ret;
	}

	public bool HasBetterQuality(string profileType) {
		bool __ret = GameOptionsSystem_HasBetterQuality(((INativeReference)this).Self, profileType);
		return __ret;
	}

	public bool HasBetterPerformance(string profileType) {
		bool __ret = GameOptionsSystem_HasBetterPerformance(((INativeReference)this).Self, profileType);
		return __ret;
	}

	public void RemoveGPUOverriddenProfile() {
	    GameOptionsSystem_RemoveGPUOverriddenProfile(((INativeReference)this).Self);
		return  ;
	}

	/// <summary>
	/// With LPStr, the marshaler allocates an ANSI buffer of ret.Capacity, passes it to native
	/// code, and copies what was written there back into ret after the call.
	/// </summary>
	private void GetProfileValueStringInner(string option, string defaultValue, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret) {
	    GameOptionsSystem_GetProfileValueStringInner(((INativeReference)this).Self, option, defaultValue, ret);
		return  ;
	}

	/// <summary>
	/// Supplies the capacity that GetProfileValueString gives its builder before it calls
	/// GetProfileValueStringInner.
	/// </summary>
	private uint GetProfileValueStringSize(string option, string defaultValue) {
		uint __ret = GameOptionsSystem_GetProfileValueStringSize(((INativeReference)this).Self, option, defaultValue);
		return __ret;
	}

	private void GetLoadedProfileNameInner(string profileType, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret) {
	    GameOptionsSystem_GetLoadedProfileNameInner(((INativeReference)this).Self, profileType, ret);
		return  ;
	}

	private uint GetLoadedProfileNameSize(string profileType) {
		uint __ret = GameOptionsSystem_GetLoadedProfileNameSize(((INativeReference)this).Self, profileType);
		return __ret;
	}

	private void GetDebugInfo([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret) {
	    GameOptionsSystem_GetDebugInfo(((INativeReference)this).Self, ret);
		return  ;
	}

	private uint GetDebugInfoSize() {
		uint __ret = GameOptionsSystem_GetDebugInfoSize(((INativeReference)this).Self);
		return __ret;
	}

	/// <summary>
	/// The attributes on these extern declarations decide how arguments are marshaled; MarshalAs on
	/// the private wrapper parameters above has no effect on the call. Cdecl means the caller
	/// cleans up the stack.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	private static extern bool GameOptionsSystem_GetProfileValueBool(IntPtr self, string option, [MarshalAs(UnmanagedType.U1)] bool defaultValue);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int GameOptionsSystem_GetProfileValueInt(IntPtr self, string option, int defaultValue);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern float GameOptionsSystem_GetProfileValueFloat(IntPtr self, string option, float defaultValue);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void GameOptionsSystem_SetGPUOverriddenProfile(IntPtr self, int profile);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int GameOptionsSystem_GetGPUOverriddenProfile(IntPtr self);

	/// <summary>
	/// The U1 return reads a one-byte native bool; without it, the runtime would read four bytes.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	private static extern bool GameOptionsSystem_HasBetterQuality(IntPtr self, string profileType);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	[return: MarshalAs(UnmanagedType.U1)]
	private static extern bool GameOptionsSystem_HasBetterPerformance(IntPtr self, string profileType);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void GameOptionsSystem_RemoveGPUOverriddenProfile(IntPtr self);

	/// <summary>
	/// The string arguments use default string marshaling; the out buffer is marked explicitly as
	/// LPStr.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void GameOptionsSystem_GetProfileValueStringInner(IntPtr self, string option, string defaultValue, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint GameOptionsSystem_GetProfileValueStringSize(IntPtr self, string option, string defaultValue);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void GameOptionsSystem_GetLoadedProfileNameInner(IntPtr self, string profileType, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint GameOptionsSystem_GetLoadedProfileNameSize(IntPtr self, string profileType);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void GameOptionsSystem_GetDebugInfo(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint GameOptionsSystem_GetDebugInfoSize(IntPtr self);
}
}
