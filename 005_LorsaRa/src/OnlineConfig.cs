using System;
using System.Runtime.InteropServices;

namespace LorsaRa;

/// <summary>
/// Managed handle over a native OnlineConfig. Every property reads or writes the native object
/// directly, so nothing is cached on the managed side and values always reflect the native state.
/// </summary>
public class OnlineConfig : IDisposable, INativeReference
{
	/// <summary>
	/// Raw native pointer; IntPtr.Zero means the native object is released or was never set.
	/// </summary>
	[DoNotSerialize]
	private IntPtr self;
	/// <summary>
	/// Guards Dispose2 so the native destructor and the Disposing event run at most once, even if
	/// Dispose is called twice or the finalizer runs later.
	/// </summary>
	private bool disposed;

    /// <summary>
    ///  Destructor from C++ that is called when the object is destroyed in C#.
    ///  Use this method to perform any cleanup of the unmanaged memory.
    /// </summary>
    /// <param name="self">Reference to this object (C# will provide this)</param>

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_Destruct(IntPtr self);
	/// <summary>
	/// Sets the client_id for this OnlineConfig instance
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetClientId(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string client_id);
	/// <summary>
	/// Gets the client_id for this OnlineConfig instance
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetClientId(IntPtr self);
	/// <summary>
	/// Sets the display name shown to other players on DevNetwork
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetDisplayName(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string display_name);
	/// <summary>
	/// Gets the display name shown to other players on DevNetwork
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetDisplayName(IntPtr self);
	/// <summary>
	/// If you are using an external authentication service to reserve usernames, enter your user id in this field to instruct the DevNetwork to lookup your username in their database by user id.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetUserId(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string user_id);
	/// <summary>
	/// If you are using an external authentication service to reserve usernames, enter your user id in this field to instruct the DevNetwork to lookup your username in their database by user id.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetUserId(IntPtr self);
	/// <summary>
	/// Some authentication services will use a credential token system for validating users. Set this field to the credential token.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetCredential(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string credential);
	/// <summary>
	/// Some authentication services will use a credential token system for validating users. Set this field to the credential token.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetCredential(IntPtr self);
	/// <summary>
	/// If you are using an external authentication service, use this field to set a custom password that will authenticate your users access to your account in the LorsaRa DevNetwork
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetPassword(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string password);
	/// <summary>
	/// If you are using an external authentication service, use this field to set a custom password that will authenticate your users access to your account in the LorsaRa DevNetwork
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetPassword(IntPtr self);
	/// <summary>
	/// A space separated list of the authentication scopes to be used when verifying a client's login. DevNet lists 3 scopes that can be used for authentication.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetAuthScopes(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string auth_scopes);
	/// <summary>
	/// A space separated list of the authentication scopes to be used when verifying a client's login. DevNet lists 3 scopes that can be used for authentication.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetAuthScopes(IntPtr self);
	/// <summary>
	/// Use this field to override which DevNetwork data center to use.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetDataCenter(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string data_center);
	/// <summary>
	/// Use this field to override which DevNetwork data center to use.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetDataCenter(IntPtr self);
	/// <summary>
	/// This field can be filled with a json string containing data about your custom DB used for authentication. You'll have to manage json parsing and validation yourself, this field simply sends the data to the server at login.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetCustomLoginData(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string custom_login_data);
	/// <summary>
	/// This field can be filled with a json string containing data about your custom DB used for authentication. You'll have to manage json parsing and validation yourself, this field simply sends the data to the server at login.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetCustomLoginData(IntPtr self);
	/// <summary>
	/// Set the server type here. This is only relevant for ConnectionType=Singleton. In which case, this is the server type of the singleton instance to look for while backfilling.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetServerType(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string server_type);
	/// <summary>
	/// Set the server type here. This is only relevant for ConnectionType=Singleton. In which case, this is the server type of the singleton instance to look for while backfilling.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetServerType(IntPtr self);
	/// <summary>
	/// If ConnectionType=CustomHostAndPort, set the IP address of the game server to connect to as a raw IP string such as "127.0.0.1"
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetHost(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string host);
	/// <summary>
	/// If ConnectionType=CustomHostAndPort, set the IP address of the game server to connect to as a raw IP string such as "127.0.0.1"
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetHost(IntPtr self);
	/// <summary>
	/// If ConnectionType=CustomHostAndPort, set the UDP port to connect to.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetPort(IntPtr self, int port);
	/// <summary>
	/// If ConnectionType=CustomHostAndPort, set the UDP port to connect to.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern int OnlineConfigAdapter_GetPort(IntPtr self);
	/// <summary>
	/// Main setting to control how clients backfill into a game.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern void OnlineConfigAdapter_SetConnectionType(IntPtr self, OnlineConfig.ConnectionTypeEnum connection_type);
	/// <summary>
	/// Main setting to control how clients backfill into a game.
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern OnlineConfig.ConnectionTypeEnum OnlineConfigAdapter_GetConnectionType(IntPtr self);
	/// <summary>
	/// Access configuration for the automatch backfill system
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetAutomatchConfig(IntPtr self);
	/// <summary>
	/// Access configuration for the singleton backfill system
	/// </summary>
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_GetSingletonConfig(IntPtr self);
	/// <summary>
	/// Static method for creating an OnlineConfig using DevNetwork preconfigured credentials. This isn't necessary to use DevNetwork but provides a shortcut for a developer environment. See the LorsaRa Online Documentation for full details.
	/// </summary>
	
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr OnlineConfigAdapter_CreateBasicOnlineConfig([MarshalAs(UnmanagedType.LPStr)] string client_id, [MarshalAs(UnmanagedType.LPStr)] string data_center, [MarshalAs(UnmanagedType.LPStr)] string credential, [MarshalAs(UnmanagedType.LPStr)] string password, [MarshalAs(UnmanagedType.LPStr)] string user_id, [MarshalAs(UnmanagedType.LPStr)] string disp_name);

	/// <summary>
	/// Message for the NullReferenceException thrown when a property is used after the native
	/// memory is released.
	/// </summary>
	private const string ReleasedMessage = "Attempted to call Exposed C# function, but C++ memory has been released!";

	[DoNotSerialize]
	IntPtr INativeReference.Self
	{
		get { return self; }
	}

	protected event Action Disposing;

	/// <summary>
	/// Takes over the given pointer as its own; Dispose or the finalizer will pass it to
	/// OnlineConfigAdapter_Destruct.
	/// </summary>
	internal OnlineConfig(IntPtr _self)
	{
		InitSelf(_self);
	}

	/// <summary>
	/// Replaces the pointer without destroying the old one, so calling this on a live instance
	/// leaves the previous native object undisposed.
	/// </summary>
	internal void InitSelf(IntPtr _self)
	{
		self = _self;
	}

	internal IntPtr GetCPlusPlusInstance()
	{
		return self;
	}

	private void CloseHandle()
	{
		// Zero check makes release idempotent and skips instances that hold no native object.
		if (self != IntPtr.Zero)
		{
			OnlineConfigAdapter_Destruct(self);
			// Clearing the pointer makes later property calls throw through CheckedSelf instead of
			// touching freed native memory.
			self = IntPtr.Zero;
		}
	}

	/// <summary>
	/// SuppressFinalize is called only after Dispose2 has run, so the finalizer cannot destroy the
	/// native object a second time.
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	public void Dispose()
	{
		((IDisposable)this).Dispose();
	}

	/// <summary>
	/// disposing is true only on an explicit Dispose; the finalizer passes false so subscribers are
	/// not invoked during finalization, when other managed objects may already be gone.
	/// </summary>
	protected virtual void Dispose2(bool disposing)
	{
		// A second call returns early, so Disposing fires at most once.
		if (disposed)
			return;
		if (disposing)
			Disposing?.Invoke();
		// The native object is released on both paths, explicit dispose and finalization.
		CloseHandle();
		disposed = true;
	}

	/// <summary>
	/// Safety net for callers that never dispose; it releases the native memory at an unpredictable
	/// time on the finalizer thread.
	/// </summary>
	~OnlineConfig()
	{
		Dispose2(false);
	}

	/// <summary>
	/// Every property goes through this check first, so use after release fails with
	/// ReleasedMessage instead of passing a zero pointer to native code.
	/// </summary>
	private IntPtr CheckedSelf()
	{
		IntPtr handle = ((INativeReference)this).Self;
		if (handle == IntPtr.Zero)
			throw new NullReferenceException(ReleasedMessage);
		return handle;
	}

	/// <summary>
	/// Returns null when the native factory yields a zero pointer, so callers must check the result
	/// before using it.
	/// </summary>
	public static OnlineConfig CreateBasicOnlineConfig(string client_id, string data_center, string credential, string password, string user_id, string disp_name)
	{
		IntPtr created = OnlineConfigAdapter_CreateBasicOnlineConfig(client_id, data_center, credential, password, user_id, disp_name);
		return created == IntPtr.Zero ? null : new OnlineConfig(created);
	}

	public string ClientId
	{
		// Native strings are read as ANSI; a zero pointer from native code comes back as null, and
		// non-ANSI characters may not round-trip.
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetClientId(CheckedSelf())); }
		set { OnlineConfigAdapter_SetClientId(CheckedSelf(), value); }
	}

	public string DisplayName
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetDisplayName(CheckedSelf())); }
		set { OnlineConfigAdapter_SetDisplayName(CheckedSelf(), value); }
	}

	public string UserId
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetUserId(CheckedSelf())); }
		set { OnlineConfigAdapter_SetUserId(CheckedSelf(), value); }
	}

	public string Credential
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetCredential(CheckedSelf())); }
		set { OnlineConfigAdapter_SetCredential(CheckedSelf(), value); }
	}

	/// <summary>
	/// Setting and getting the password marshals it as a plain ANSI string in both directions.
	/// </summary>
	public string Password
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetPassword(CheckedSelf())); }
		set { OnlineConfigAdapter_SetPassword(CheckedSelf(), value); }
	}

	public string AuthScopes
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetAuthScopes(CheckedSelf())); }
		set { OnlineConfigAdapter_SetAuthScopes(CheckedSelf(), value); }
	}

	public string DataCenter
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetDataCenter(CheckedSelf())); }
		set { OnlineConfigAdapter_SetDataCenter(CheckedSelf(), value); }
	}

	public string CustomLoginData
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetCustomLoginData(CheckedSelf())); }
		set { OnlineConfigAdapter_SetCustomLoginData(CheckedSelf(), value); }
	}

	public string ServerType
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetServerType(CheckedSelf())); }
		set { OnlineConfigAdapter_SetServerType(CheckedSelf(), value); }
	}

	public string Host
	{
		get { return Marshal.PtrToStringAnsi(OnlineConfigAdapter_GetHost(CheckedSelf())); }
		set { OnlineConfigAdapter_SetHost(CheckedSelf(), value); }
	}

	/// <summary>
	/// Passed through unchanged; no port range is enforced on the managed side.
	/// </summary>
	public int Port
	{
		get { return OnlineConfigAdapter_GetPort(CheckedSelf()); }
		set { OnlineConfigAdapter_SetPort(CheckedSelf(), value); }
	}

	/// <summary>
	/// Cast to int across the boundary, so the enum numbers below must match the native values.
	/// </summary>
	public OnlineConfig.ConnectionTypeEnum ConnectionType
	{
		get { return OnlineConfigAdapter_GetConnectionType(CheckedSelf()); }
		set { OnlineConfigAdapter_SetConnectionType(CheckedSelf(), value); }
	}

	/// <summary>
	/// Each read wraps the returned pointer in a new AutomatchConfig that owns it and will destroy
	/// it on dispose or finalization, so repeated reads give separate owners of whatever pointer
	/// native code returns.
	/// </summary>
	public AutomatchConfig AutomatchConfig
	{
		get
		{
			IntPtr config = OnlineConfigAdapter_GetAutomatchConfig(CheckedSelf());
			return config == IntPtr.Zero ? null : new AutomatchConfig(config);
		}
	}

	/// <summary>
	/// As with AutomatchConfig, each read creates a new wrapper that destroys the returned pointer
	/// when released, and a zero pointer yields null.
	/// </summary>
	public SingletonConfig SingletonConfig
	{
		get
		{
			IntPtr config = OnlineConfigAdapter_GetSingletonConfig(CheckedSelf());
			return config == IntPtr.Zero ? null : new SingletonConfig(config);
		}
	}

	/// <summary>
	/// The numeric values are part of the native contract; reordering or renumbering them changes
	/// which mode native code receives.
	/// </summary>
	public enum ConnectionTypeEnum : int
	{
		QuickLaunch = 0,
		Automatch = 1,
		Singleton = 2,
		CustomHostAndPort = 3,
	}
}
