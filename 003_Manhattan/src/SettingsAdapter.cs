/*
 * Declares the P/Invoke entry points through which Settings reaches its native counterpart in
 * nativeengine.dll. Apart from construction and the release of the identifier list, every call
 * takes the opaque handle held in self as its first argument. Each setting has a setter and getter
 * pair. Strings go in as ANSI char pointers and come back as raw pointers that the other half of
 * the class copies. The device identifier list is read with one call and released with a separate
 * one.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	public  partial class Settings : IDisposable, INativeReference
	{
		/// <summary>
		/// Pointer to the native object this wrapper controls. IntPtr.Zero means there is no native
		/// object, either because none was stored yet or because CloseHandle has already destroyed
		/// it.
		/// </summary>
		[DoNotSerialize]
		private IntPtr self;

		/// <summary>
		/// Destroys the native object. CloseHandle zeroes self right after this call, so the same
		/// wrapper does not pass the pointer here again.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_Destruct(IntPtr self);

		/// <summary>
		/// Creates a new native object and returns its handle, which ConstructNative stores through
		/// InitSelf.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_Construct_();

		/// <summary>
		/// Configuration objects cross the boundary as the native pointers of their wrappers. The
		/// getter returns a raw pointer, possibly zero, which the property wraps in a new managed
		/// object.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetThreadPoolConfiguration(IntPtr self, IntPtr i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetThreadPoolConfiguration(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetDownloadConfiguration(IntPtr self, IntPtr i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetDownloadConfiguration(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetDecompressionConfiguration(IntPtr self, IntPtr i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetDecompressionConfiguration(IntPtr self);

		/// <summary>
		/// The enum is marshaled as its underlying int, so ManhattanPrefix values must match the
		/// native enumeration numerically.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetPrefix(IntPtr self, ManhattanPrefix i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern ManhattanPrefix SettingsAdapter_GetPrefix(IntPtr self);

		/// <summary>
		/// LPStr converts the managed string to a null-terminated ANSI buffer that exists only for
		/// the duration of the call.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetInstallationFolder(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string i_value);
		/// <summary>
		/// String getters are declared to return IntPtr rather than string, so the marshaler
		/// neither copies nor frees the returned memory. The property copies it with
		/// Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetInstallationFolder(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetTempFolder(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetTempFolder(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetPlatform(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetPlatform(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetGameVersion(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetGameVersion(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetProfile(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetProfile(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetQAUsersEnableFile(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetQAUsersEnableFile(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetClientId(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetClientId(IntPtr self);

		/// <summary>
		/// Passes the identifiers as consecutive ANSI string pointers plus an explicit count,
		/// because a bare pointer carries no length. [In] means nothing is copied back after the
		/// call.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetDeviceIdentifiers(
					IntPtr self,
					[In] 
					string[] i_deviceIdentifiers_items,
					int i_deviceIdentifiers_size);

		/// <summary>
		/// The ref parameters receive a native array of char pointers and its element count. That
		/// memory stays native until SettingsAdapter_GetDeviceIdentifiers_DeleteMemory is called
		/// with the same pointer.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_GetDeviceIdentifiers(
					IntPtr self,
					ref IntPtr arrayItems,
					ref int size);

		/// <summary>
		/// Releases the array returned by SettingsAdapter_GetDeviceIdentifiers. The strings it
		/// points to must be copied before this call.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_GetDeviceIdentifiers_DeleteMemory(
					IntPtr arrayItems);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetPandoraUrl(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetPandoraUrl(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetIrisGetAssetAPIVersion(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetIrisGetAssetAPIVersion(IntPtr self);

		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetIrisGetAssetUrlAPIVersion(IntPtr self, [MarshalAs(UnmanagedType.LPStr)]string i_value);
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr SettingsAdapter_GetIrisGetAssetUrlAPIVersion(IntPtr self);

		/// <summary>
		/// U1 marshals bool as a single byte, matching a C++ bool instead of the four-byte Win32
		/// BOOL default.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void SettingsAdapter_SetIsFedOnCloud(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool i_value);
		/// <summary>
		/// The return value is read back as a single byte for the same reason.
		/// </summary>
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool SettingsAdapter_GetIsFedOnCloud(IntPtr self);            
	}
}
