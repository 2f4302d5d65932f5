/*
 * Forwards a single request to the native engine object through its inherited
 * INativeReference.Self pointer and returns the native one-byte result as a bool.
 */
using reactor;
using System;
using System.Runtime.InteropServices;

namespace lannelia
{
  public class HermesSystem : OnlineSystem
  {

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool HermesSystem_RequestSecureMessages(IntPtr self);


    public HermesSystem(IntPtr _self) : base( _self ) {}
    public bool RequestSecureMessages()
    {
      bool returnVar;
      returnVar = HermesSystem_RequestSecureMessages( ((INativeReference)this).Self );
      return returnVar;
    }
  }
}
