/*
 * Passes social-event observer registration, event consumption, an active credential type and a
 * key string through to one native engine object by cdecl P/Invoke. Each public method reads the
 * native pointer from the INativeReference.Self view that OnlineSystem supplies and hands it to
 * the matching export as the first argument, so every call acts on the object this wrapper was
 * built around. Observers cross the boundary only as their native instance pointer.
 */
using reactor;
using System;
using System.Runtime.InteropServices;

namespace lannelia
{
  public class CELibSystem : OnlineSystem
  {

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CELibSystem_RegisterEventsObserver(IntPtr self, IntPtr observer);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CELibSystem_UnregisterEventsObserver(IntPtr self, IntPtr observer);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CELibSystem_ConsumeParticipatingEvent(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string eventID);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CELibSystem_SetActiveCredentialsType(IntPtr self, GaiaSystem.Credentials credentialToSet);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern GaiaSystem.Credentials CELibSystem_GetActiveCredentialsType(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void CELibSystem_SetSeshatKey(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string key);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr CELibSystem_GetSeshatKey(IntPtr self);


    public CELibSystem(IntPtr _self) : base( _self ) {}
    public void RegisterEventsObserver( SocialEventsObserver observer)
    {

      // Only the observer's native pointer is sent, so unregistering with the same observer hands
      // the native side the identical pointer.
      CELibSystem_RegisterEventsObserver( ((INativeReference)this).Self , observer.GetCPlusPlusInstance() );
    }
    public void UnregisterEventsObserver( SocialEventsObserver observer)
    {

      CELibSystem_UnregisterEventsObserver( ((INativeReference)this).Self , observer.GetCPlusPlusInstance() );
    }
    public void ConsumeParticipatingEvent( string eventID)
    {
     
      CELibSystem_ConsumeParticipatingEvent( ((INativeReference)this).Self , eventID );
    }
    public void SetActiveCredentialsType( GaiaSystem.Credentials credentialToSet)
    {
     
      CELibSystem_SetActiveCredentialsType( ((INativeReference)this).Self , credentialToSet ); return;
    }
    public GaiaSystem.Credentials GetActiveCredentialsType()
    {

      return CELibSystem_GetActiveCredentialsType( ((INativeReference)this).Self );
    }

    public void SetSeshatKey( string key)
    {

      CELibSystem_SetSeshatKey( ((INativeReference)this).Self , key);
    }
    public string GetSeshatKey()
    {
      string returnVar;
      IntPtr returnVarNative;
      returnVarNative = CELibSystem_GetSeshatKey( ((INativeReference)this).Self );

      // PtrToStringAnsi copies the native characters into a new managed string, or yields null
      // when the native call returns a zero pointer.
      returnVar = Marshal.PtrToStringAnsi(returnVarNative);
      return returnVar;
    }

  }
}
