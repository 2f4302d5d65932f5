/*
 * Walks a native asset set through a native enumerator created from the set's pointer, and hands
 * back each element as a fresh Asset wrapper. MoveNext, Reset and Current are thin calls, so the
 * position is kept entirely in native code. Disposal follows the same once-only pattern as
 * AssetSet and destroys only the enumerator's native object, never the set's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
  public class AssetSetEnumerator : IEnumerator<Asset>, IDisposable, INativeReference
  {
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void ManhattanAssetSetEnumeratorAdapter_Destruct(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr ManhattanAssetSetEnumeratorAdapter_Construct_ManhattanAssetSetAdapter(IntPtr _object);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void ManhattanAssetSetEnumeratorAdapter_Reset(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool ManhattanAssetSetEnumeratorAdapter_MoveNext(IntPtr p_this);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr ManhattanAssetSetEnumeratorAdapter_Get(IntPtr p_this);

    /// <summary>
    /// Both Current properties call Get, so each read builds a new Asset wrapper, even when the
    /// position has not changed.
    /// </summary>
    public Asset Current
    {
      get { return Get(); }
    }
    object IEnumerator.Current
    {
      get { return Get(); }
    }
    [DoNotSerialize]
    IntPtr INativeReference.Self
    {
      get { return self; }
    }
    protected event Action Disposing;
    /// <summary>
    /// Adopting a raw pointer leaves the set field null, so in this case nothing keeps a managed
    /// set alive through the enumerator.
    /// </summary>
    public AssetSetEnumerator(IntPtr _self)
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
    /// Frees only the enumerator's native object; the set is freed by its own disposal.
    /// </summary>
    void CloseHandle()
    {
      if (self != IntPtr.Zero)
      {
        ManhattanAssetSetEnumeratorAdapter_Destruct(self);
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
    /// Same pattern as AssetSet: the event fires only on explicit disposal, and the native handle
    /// is closed at most once.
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
    ~AssetSetEnumerator()
    {
      Dispose2(false);
    }
    [DoNotSerialize]
    IntPtr self = new IntPtr();
    bool disposed = false;
    AssetSet set;
    protected virtual void ConstructNative(AssetSet _object)
    {
      // Only the set's raw pointer is passed to native code; the enumerator holds a reference to the
      // managed AssetSet so it stays alive while enumerating, but it must not be disposed meanwhile.
      set = _object;
      InitSelf(ManhattanAssetSetEnumeratorAdapter_Construct_ManhattanAssetSetAdapter(_object.GetCPlusPlusInstance()));
    }
    public AssetSetEnumerator(AssetSet _object)
    {
      ConstructNative(_object);
    }
    /// <summary>
    /// Rewinds the native position; nothing on the managed side needs resetting.
    /// </summary>
    public void Reset()
    {
      ManhattanAssetSetEnumeratorAdapter_Reset((this as INativeReference).Self);
    }
    /// <summary>
    /// Returns the native result directly, and Current is meaningful only after this returns true.
    /// </summary>
    public bool MoveNext()
    {
      return ManhattanAssetSetEnumeratorAdapter_MoveNext((this as INativeReference).Self);
    }
    public Asset Get()
    {
      IntPtr returnedObject = new IntPtr();
      returnedObject = ManhattanAssetSetEnumeratorAdapter_Get((this as INativeReference).Self);
      // A zero pointer from native code becomes null instead of an Asset that wraps zero.
      if( returnedObject == IntPtr.Zero ) { return null; }
      return new Asset(returnedObject);
    }
  }
}
