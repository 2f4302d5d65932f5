/*
 * Wraps a native creation-settings object held through a raw pointer, destroying it on Dispose or
 * finalization, and hands out its game configuration as a separate GameConfig wrapper.
 */
using reactor;
using System;
using System.Runtime.InteropServices;

namespace lannelia
{
  public class CreationSettings : IDisposable, INativeReference
  {

    [DoNotSerialize]
    private IntPtr self = default(IntPtr);
    private bool disposed = false;

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CreationSettings_Destruct(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CreationSettings_GetGameConfig(IntPtr self);

    [DoNotSerialize]
    IntPtr INativeReference.Self { get { return self; } }
    protected event Action Disposing;
    public CreationSettings(IntPtr _self)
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
    /// Zeroing self after destruction leaves a pointer that no later call here will destroy again.
    /// </summary>
    private void CloseHandle()
    {
      if (self != IntPtr.Zero)
      {
        CreationSettings_Destruct(self);
        self = IntPtr.Zero;
      }
    }
    void IDisposable.Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public void Dispose()
    {
      ((IDisposable)this).Dispose();
    }
    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          // Disposing subscribers run only on explicit disposal, before the native object is
          // destroyed, and never from the finalizer.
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
    ~CreationSettings()
    {
      Dispose(false);
    }
    public GameConfig GetGameConfig()
    {
      IntPtr returnVarNative = default(IntPtr);
      returnVarNative = CreationSettings_GetGameConfig( self );
      // A zero pointer gives null. Otherwise each call builds a new GameConfig, which destroys the
      // returned pointer when it is disposed or finalized.
      if(returnVarNative == IntPtr.Zero) return null;
      return new GameConfig(returnVarNative);
    }
  }
}
