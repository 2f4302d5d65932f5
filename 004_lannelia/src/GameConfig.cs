/*
 * Wraps a native game-configuration object reached through a raw pointer and exposes its settings
 * as read-write properties, each a direct pass-through to a pair of exported cdecl getter and
 * setter functions. Strings cross as ANSI: setters marshal the managed string in, and getters
 * receive a native char pointer and copy it out. Flags use one-byte booleans, and numbers go as
 * 32- or 64-bit integers. The wrapper owns the pointer and destroys it once on Dispose or
 * finalization. Nothing is cached, so every read asks the native object afresh.
 */
using reactor;
using System;
using System.Runtime.InteropServices;

namespace lannelia
{
  public class GameConfig : IDisposable, INativeReference
  {

    /// <summary>
    /// Holds the native object's address. IntPtr.Zero marks it as destroyed, and all property
    /// accessors pass it to native code without checking.
    /// </summary>
    [DoNotSerialize]
    private IntPtr self = default(IntPtr);
    /// <summary>
    /// Guards Dispose(bool) so that its body, including the Disposing event, runs at most once.
    /// </summary>
    private bool disposed = false;

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_Destruct(IntPtr self);

    /// <summary>
    /// String getters are declared to return IntPtr rather than string so the marshaller does not
    /// take ownership of, or free, the native buffer. The properties copy it with PtrToStringAnsi
    /// instead.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetGGI(IntPtr self);

    /// <summary>
    /// String setters pass a temporary null-terminated ANSI copy that is valid only during the
    /// call, and a null value arrives as a null pointer.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetGGI(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetPID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetPID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetClientID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetClientID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetBundleID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetBundleID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetDownloadSource(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetDownloadSource(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    /// <summary>
    /// U1 makes the return a single byte. Without it, the default marshalling reads a four-byte
    /// Win32 BOOL, which would not match a one-byte native bool.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool GameConfig_GetAutoSelectDatacenter(IntPtr self);

    /// <summary>
    /// The flag is sent as one byte: true as 1 and false as 0.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetAutoSelectDatacenter(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetVersion(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetVersion(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetIAPVersion(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetIAPVersion(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetIGPCode(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetIGPCode(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetFedAPIVersion(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetFedAPIVersion(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool GameConfig_GetUseFedOnCloud(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetUseFedOnCloud(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetEveLink(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetEveLink(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetJanusScopes(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetJanusScopes(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetDLCProfile(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetDLCProfile(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetPlatform(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetPlatform(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetUnityAppID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetUnityAppID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetVungleAppID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetVungleAppID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetMobAppID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetMobAppID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetIronSourceAppID(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetIronSourceAppID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    /// <summary>
    /// The value is a signed 32-bit integer both ways, so the property covers -2147483648 to
    /// 2147483647 with no conversion.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Int32 GameConfig_GetCrmRefreshPeriod(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetCrmRefreshPeriod(IntPtr self, Int32 value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr GameConfig_GetIAPSignature1(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetIAPSignature1(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string value);

    /// <summary>
    /// 64-bit integers travel by value, unlike the first signature entry, which is a string.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Int64 GameConfig_GetIAPSignature2(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetIAPSignature2(IntPtr self, Int64 value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Int64 GameConfig_GetIAPSignature3(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GameConfig_SetIAPSignature3(IntPtr self, Int64 value);

    /// <summary>
    /// This is an explicit implementation, so the pointer is reachable only by casting to
    /// INativeReference. GetCPlusPlusInstance exposes the same value publicly.
    /// </summary>
    [DoNotSerialize]
    IntPtr INativeReference.Self { get { return self; } }
    /// <summary>
    /// Raised only from an explicit Dispose, before the native object is destroyed. Subclasses can
    /// subscribe because the event is protected.
    /// </summary>
    protected event Action Disposing;
    /// <summary>
    /// Takes ownership of the pointer. Two wrappers built around one pointer would each call the
    /// native destructor.
    /// </summary>
    public GameConfig(IntPtr _self)
    {
      InitSelf(_self);
    }
    /// <summary>
    /// Replaces the pointer without destroying the old one, so this wrapper no longer owns the
    /// previous native object.
    /// </summary>
    public void InitSelf(IntPtr _self)
    {
      self = _self;
    }
    /// <summary>
    /// Returns the raw pointer without giving up ownership. This wrapper still destroys the native
    /// object when disposed, so the pointer is no longer valid after that.
    /// </summary>
    public IntPtr GetCPlusPlusInstance()
    {
      return self;
    }
    /// <summary>
    /// Calls the native destructor only for a nonzero pointer and then zeroes it, so the object is
    /// destroyed once even if this runs again.
    /// </summary>
    private void CloseHandle()
    {
      if (self != IntPtr.Zero)
      {
        GameConfig_Destruct(self);
        self = IntPtr.Zero;
      }
    }
    /// <summary>
    /// Suppressing finalization after a full Dispose stops the finalizer from repeating the
    /// cleanup.
    /// </summary>
    void IDisposable.Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public void Dispose()
    {
      ((IDisposable)this).Dispose();
    }
    /// <summary>
    /// disposing is true for an explicit Dispose and false from the finalizer. Only the explicit
    /// path raises Disposing, because during finalization other managed objects may already have
    /// been collected.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          // The event is copied to a local first, so a handler removed between the null check and
          // the call cannot cause a null invocation.
          var dispose = Disposing;
          if (dispose != null)
          {
            dispose();
          }
        }
        CloseHandle();
        disposed = true;
      }
    }
    /// <summary>
    /// Backstop for wrappers that are never disposed: it destroys the native object during
    /// collection but raises no Disposing event.
    /// </summary>
    ~GameConfig()
    {
      Dispose(false);
    }
    public string UnityAppID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        // Every read calls native code again and returns a fresh managed copy, so later native
        // changes are not reflected in a string already obtained.
        returnVarNative = GameConfig_GetUnityAppID( self );

        // A zero pointer from native becomes null. Otherwise characters are read up to the first
        // null byte and decoded with the ANSI code page.
        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        // The value is converted to ANSI for the call, so characters outside the code page may not
        // survive a round trip through the getter.
        GameConfig_SetUnityAppID( self, value);
      }
    }
    public string Platform
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetPlatform( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetPlatform( self, value);
      }
    }
    public bool AutoSelectDatacenter
    {
      get
      {
        bool returnVar;
        // The U1 marshalling turns any nonzero byte from native into true.
        returnVar = GameConfig_GetAutoSelectDatacenter( self );
        return returnVar;
      }
      set
      {
        // The value is written straight through. Reading the property back asks the native object
        // again rather than returning this value from a field.
        GameConfig_SetAutoSelectDatacenter( self, value);
      }
    }
    public string Version
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetVersion( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetVersion( self, value);
      }
    }
    public string BundleID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetBundleID( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetBundleID( self, value);
      }
    }
    public string MobAppID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetMobAppID( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetMobAppID( self, value);
      }
    }
    public string PID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetPID( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetPID( self, value);
      }
    }
    public string ClientID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetClientID( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetClientID( self, value);
      }
    }
    public string JanusScopes
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetJanusScopes( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetJanusScopes( self, value);
      }
    }
    public Int32 CrmRefreshPeriod
    {
      get
      {
        Int32 returnVar;
        // Returned as the native Int32, with no unit conversion or range check on the managed
        // side.
        returnVar = GameConfig_GetCrmRefreshPeriod( self );
        return returnVar;
      }
      set
      {
        // Any Int32, including zero and negative numbers, is forwarded unchanged, and no range
        // check happens here.
        GameConfig_SetCrmRefreshPeriod( self, value);
      }
    }
    public string IAPSignature1
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        // Follows the same string-copy path as the other text properties, and the managed result
        // keeps no reference to the native pointer.
        returnVarNative = GameConfig_GetIAPSignature1( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetIAPSignature1( self, value);
      }
    }
    public Int64 IAPSignature3
    {
      get
      {
        Int64 returnVar;
        // Read as a full 64-bit value. For example, 4294967296 comes back intact, which an Int32
        // path could not carry.
        returnVar = GameConfig_GetIAPSignature3( self );
        return returnVar;
      }
      set
      {
        GameConfig_SetIAPSignature3( self, value);
      }
    }
    public Int64 IAPSignature2
    {
      get
      {
        Int64 returnVar;
        returnVar = GameConfig_GetIAPSignature2( self );
        return returnVar;
      }
      set
      {
        // Forwarded as a 64-bit value. Nothing here ties it to IAPSignature1 or IAPSignature3, so
        // each one is set separately.
        GameConfig_SetIAPSignature2( self, value);
      }
    }
    public string IGPCode
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetIGPCode( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetIGPCode( self, value);
      }
    }
    public string IronSourceAppID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        // The copy is made right after the call, so the native buffer only needs to stay valid
        // until PtrToStringAnsi returns.
        returnVarNative = GameConfig_GetIronSourceAppID( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetIronSourceAppID( self, value);
      }
    }
    public string EveLink
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetEveLink( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetEveLink( self, value);
      }
    }
    public string FedAPIVersion
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetFedAPIVersion( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetFedAPIVersion( self, value);
      }
    }
    public string GGI
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetGGI( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        // Setting null sends a null pointer. Native code sees this differently from an empty
        // string, which arrives as a pointer to a lone terminator.
        GameConfig_SetGGI( self, value);
      }
    }
    public string VungleAppID
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetVungleAppID( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetVungleAppID( self, value);
      }
    }
    public bool UseFedOnCloud
    {
      get
      {
        bool returnVar;
        // Uses the same one-byte bool marshalling as AutoSelectDatacenter, so both flags read and
        // write a single byte.
        returnVar = GameConfig_GetUseFedOnCloud( self );
        return returnVar;
      }
      set
      {
        GameConfig_SetUseFedOnCloud( self, value);
      }
    }
    public string DownloadSource
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetDownloadSource( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetDownloadSource( self, value);
      }
    }
    public string IAPVersion
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetIAPVersion( self );

        // Conversion happens on each get, so reading in a loop repeats the native call and
        // allocates a new string every time.
        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        GameConfig_SetIAPVersion( self, value);
      }
    }
    public string DLCProfile
    {
      get
      {
        string returnVar;
        IntPtr returnVarNative;
        returnVarNative = GameConfig_GetDLCProfile( self );

        returnVar = Marshal.PtrToStringAnsi(returnVarNative);
        return returnVar;
      }
      set
      {
        // As with every setter here, the value is written at once to the native object. There is
        // no batching or commit step in this wrapper.
        GameConfig_SetDLCProfile( self, value);
      }
    }
  }
}
