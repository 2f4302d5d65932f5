/*
 * Wraps a native asset-set object held by pointer, exposing its flags and counts as properties
 * that call straight into nativeengine.dll, and enumeration through AssetSetEnumerator. The
 * parameterless constructor has native code build a new object through ConstructNative, while the
 * IntPtr constructor adopts an existing pointer. Either way the wrapper owns the pointer: Dispose
 * or the finalizer runs the native destructor once and then zeroes the pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
  public class AssetSet : IEnumerable<Asset>, IDisposable, INativeReference
  {
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void ManhattanAssetSetAdapter_Destruct(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr ManhattanAssetSetAdapter_Construct_();
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool ManhattanAssetSetAdapter_GetIsRequired(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool ManhattanAssetSetAdapter_GetIsValid(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool ManhattanAssetSetAdapter_GetIsMandatory(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool ManhattanAssetSetAdapter_GetIsInstalled(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool ManhattanAssetSetAdapter_GetEmpty(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern UInt64 ManhattanAssetSetAdapter_GetSize(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern UInt64 ManhattanAssetSetAdapter_GetSizeInBytes(IntPtr p_this);

    /// <summary>
    /// Each call creates a separate native enumerator over this set; foreach disposes it at the
    /// end, which frees that enumerator's native object.
    /// </summary>
    public IEnumerator<Asset> GetEnumerator()
    {
      return new AssetSetEnumerator(this);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
    /// <summary>
    /// Every property below reads through this pointer, and it becomes zero once the set is
    /// disposed.
    /// </summary>
    [DoNotSerialize]
    IntPtr INativeReference.Self
    {
      get { return self; }
    }
    /// <summary>
    /// Raised only on explicit disposal and before the native object is destroyed, so handlers can
    /// still read from it.
    /// </summary>
    protected event Action Disposing;
    /// <summary>
    /// Adopts the pointer without constructing anything, yet disposal still destructs it, so this
    /// wrapper becomes responsible for freeing it.
    /// </summary>
    public AssetSet(IntPtr _self)
    {
      InitSelf(_self);
    }
    /// <summary>
    /// Overwrites the pointer without freeing any previous one.
    /// </summary>
    public void InitSelf(IntPtr _self)
    {
      self = _self;
    }
    public IntPtr GetCPlusPlusInstance()
    {
      return self;
    }
    /// <summary>
    /// Checking for zero and resetting afterwards turns a repeated call into a no-op, so the native
    /// destructor runs at most once per pointer.
    /// </summary>
    void CloseHandle()
    {
      if (self != IntPtr.Zero)
      {
        ManhattanAssetSetAdapter_Destruct(self);
        self = IntPtr.Zero;
      }
    }
    void IDisposable.Dispose()
    {
      Dispose2( true );
      // After explicit disposal the finalizer would have nothing left to free.
      GC.SuppressFinalize(this);
    }
    public void Dispose()
    {
      (this as IDisposable).Dispose();
    }
    /// <summary>
    /// Dispose passes true and the finalizer passes false; on the finalizer path the event is
    /// skipped because handler objects may already be finalized, but the native object is still
    /// freed.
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
    ~AssetSet()
    {
      Dispose2(false);
    }
    [DoNotSerialize]
    IntPtr self = new IntPtr();
    bool disposed = false;
    /// <summary>
    /// Virtual, and called from the base constructor, so an override runs before any derived
    /// constructor body.
    /// </summary>
    protected virtual void ConstructNative()
    {
      InitSelf(ManhattanAssetSetAdapter_Construct_());
    }
    public AssetSet()
    {
      ConstructNative();
    }
    /// <summary>
    /// Each property reads live from the native object on every access; nothing is cached on the
    /// managed side.
    /// </summary>
    public ulong SizeInBytes
    {
      get { return ManhattanAssetSetAdapter_GetSizeInBytes( (this as INativeReference).Self ); }
    }
    public bool IsValid
    {
      get { return ManhattanAssetSetAdapter_GetIsValid( (this as INativeReference).Self ); }
    }
    public bool IsMandatory
    {
      get { return ManhattanAssetSetAdapter_GetIsMandatory( (this as INativeReference).Self ); }
    }
    public bool IsRequired
    {
      get { return ManhattanAssetSetAdapter_GetIsRequired( (this as INativeReference).Self ); }
    }
    public bool IsInstalled
    {
      get { return ManhattanAssetSetAdapter_GetIsInstalled( (this as INativeReference).Self ); }
    }
    public bool Empty
    {
      get { return ManhattanAssetSetAdapter_GetEmpty( (this as INativeReference).Self ); }
    }
    public ulong Size
    {
      get { return ManhattanAssetSetAdapter_GetSize( (this as INativeReference).Self ); }
    }
  }
}
