/*
 * Wraps a native request object and exposes its outcome as properties that query native code on
 * every read: response and status codes, id, timestamp, etag, error text and the response body.
 * GetResponseStr reads the body in two steps. It first asks for the length and sizes a
 * StringBuilder to match, then has native code fill the builder through ANSI string marshaling,
 * and it returns the text only when that fill call reports code 0. Lifetime follows the shared
 * pattern: the wrapper adopts a pointer and destroys it once, on Dispose or on finalization.
 */
using System;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
  public class GaiaRequest : IDisposable, INativeReference
  {
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void GaiaRequestAdapter_Destruct(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr GaiaRequestAdapter_GetErrorResponse(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr GaiaRequestAdapter_GetEtag(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool GaiaRequestAdapter_GetIsAsyncOperation(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool GaiaRequestAdapter_GetIsCanceled(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool GaiaRequestAdapter_GetIsCallbackRunOnGaiaThread(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern GaiaSystem.eResponseType GaiaRequestAdapter_GetResponseType(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern GaiaSystem.ResponseCode GaiaRequestAdapter_GetResponseCode(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern GaiaSystem.ResponseCode GaiaRequestAdapter_GetRefreshTokenStatusCode(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int GaiaRequestAdapter_GetOperationCode(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern Int64 GaiaRequestAdapter_GetServerTimestamp(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern Int64 GaiaRequestAdapter_GetID(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern GaiaSystem.ResponseCode GaiaRequestAdapter_GetResponse(IntPtr p_this, UInt64 response);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern UInt32 GaiaRequestAdapter_GetResponseLength(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern GaiaSystem.ResponseCode GaiaRequestAdapter_GetResponse0(IntPtr p_this, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder DataString);

    public string GetResponseStr()
    {
      // Stays empty whenever the fill call reports a nonzero code, so callers cannot tell an empty
      // body from a failed read.
      string str = "";
      // The native length sets the builder's capacity; cast to int, a length above int.MaxValue
      // turns negative, and the StringBuilder constructor then throws.
      var builder = new System.Text.StringBuilder((int)GetResponseLength());
      // Overload resolution picks the private StringBuilder overload. The enum is compared as an
      // int, so a native result of 0 returns the builder's text, while a result of, say, 3 leaves
      // the string empty.
      if ((int)GetResponse(builder) == 0)
      {
        str = builder.ToString();
      }
      return str;
    }
    [DoNotSerialize]
    IntPtr INativeReference.Self
    {
      get { return self; }
    }
    /// <summary>
    /// Raised only on explicit disposal, before the native request is destroyed.
    /// </summary>
    protected event Action Disposing;
    /// <summary>
    /// Takes ownership of an existing native pointer; this wrapper will destruct it on disposal.
    /// </summary>
    public GaiaRequest(IntPtr _self)
    {
      InitSelf(_self);
    }
    public void InitSelf(IntPtr _self)
    {
      self = _self;
    }
    public IntPtr GetCPlusPlusInstance()
    {
      return self;
    }
    /// <summary>
    /// Zeroing after the destructor makes repeated calls harmless, so the native request is freed
    /// at most once.
    /// </summary>
    void CloseHandle()
    {
      if (self != IntPtr.Zero)
      {
        GaiaRequestAdapter_Destruct(self);
        self = IntPtr.Zero;
      }
    }
    void IDisposable.Dispose()
    {
      Dispose2( true );
      GC.SuppressFinalize(this);
    }
    public void Dispose()
    {
      (this as IDisposable).Dispose();
    }
    /// <summary>
    /// Dispose passes true and the finalizer passes false; only the true path invokes handlers, but
    /// both paths free the native object.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          Action handler = Disposing;
          if (handler != null)
          {
            handler();
          }
        }
        CloseHandle();
        disposed = true;
      }
    }
    ~GaiaRequest()
    {
      Dispose2(false);
    }
    [DoNotSerialize]
    IntPtr self = new IntPtr();
    bool disposed = false;
    /// <summary>
    /// Public overload that forwards the 64-bit argument unchanged and returns the native code
    /// as-is.
    /// </summary>
    public GaiaSystem.ResponseCode GetResponse(UInt64 response)
    {
      return GaiaRequestAdapter_GetResponse((this as INativeReference).Self, response);
    }
    uint GetResponseLength()
    {
      return GaiaRequestAdapter_GetResponseLength((this as INativeReference).Self);
    }
    /// <summary>
    /// The MarshalAs attribute here has no effect on this managed call; marshaling is governed by
    /// the extern declaration it forwards to.
    /// </summary>
    GaiaSystem.ResponseCode GetResponse([MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder DataString)
    {
      return GaiaRequestAdapter_GetResponse0((this as INativeReference).Self, DataString);
    }
    public GaiaSystem.eResponseType ResponseType
    {
      get { return GaiaRequestAdapter_GetResponseType( (this as INativeReference).Self ); }
    }
    public bool IsAsyncOperation
    {
      get { return GaiaRequestAdapter_GetIsAsyncOperation( (this as INativeReference).Self ); }
    }
    public bool IsCanceled
    {
      get { return GaiaRequestAdapter_GetIsCanceled( (this as INativeReference).Self ); }
    }
    public Int64 ID
    {
      get { return GaiaRequestAdapter_GetID( (this as INativeReference).Self ); }
    }
    /// <summary>
    /// Copies the native ANSI string into a new managed string on every read, and a zero pointer
    /// yields null.
    /// </summary>
    public string Etag
    {
      get { return Marshal.PtrToStringAnsi(GaiaRequestAdapter_GetEtag( (this as INativeReference).Self )); }
    }
    public bool IsCallbackRunOnGaiaThread
    {
      get { return GaiaRequestAdapter_GetIsCallbackRunOnGaiaThread( (this as INativeReference).Self ); }
    }
    public GaiaSystem.ResponseCode ResponseCode
    {
      get { return GaiaRequestAdapter_GetResponseCode( (this as INativeReference).Self ); }
    }
    public GaiaSystem.ResponseCode RefreshTokenStatusCode
    {
      get { return GaiaRequestAdapter_GetRefreshTokenStatusCode( (this as INativeReference).Self ); }
    }
    public Int64 ServerTimestamp
    {
      get { return GaiaRequestAdapter_GetServerTimestamp( (this as INativeReference).Self ); }
    }
    public int OperationCode
    {
      get { return GaiaRequestAdapter_GetOperationCode( (this as INativeReference).Self ); }
    }
    public string ErrorResponse
    {
      // Like Etag, this builds a fresh string per read and yields null for a zero pointer.
      get { return Marshal.PtrToStringAnsi(GaiaRequestAdapter_GetErrorResponse( (this as INativeReference).Self )); }
    }
  }
}
