/*
 * Relays back-press, controller-event, banner-size, query-timeout and game-language calls to one
 * native engine object through cdecl P/Invoke, passing the pointer from the inherited
 * INativeReference.Self first. Results come back as raw native ints, and no value is translated or
 * checked on the managed side.
 */
using reactor;
using System;
using System.Runtime.InteropServices;

namespace lannelia
{
  public class GLADsSystem : OnlineSystem
  {

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GLADsSystem_GLAdsOnBackPressed(IntPtr self);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GLADsSystem_GLAdsIsBannerMRAIDExpanded(IntPtr self);

    /// <summary>
    /// controllerEvent crosses as an unsigned 32-bit value and value as a 64-bit double, matching
    /// the cdecl signature.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GLADsSystem_GLAdsOnControllerEvent(IntPtr self, UInt32 controllerEvent, double value);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GLADsSystem_GLAdsGetBannerSize(IntPtr self, IntPtr width, IntPtr height, int renderWidth, int renderHeight);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GLADsSystem_GLAdsGetQueryTimeout(IntPtr self, UInt32 adType);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GLADsSystem_GLAdsSetGameLanguage(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string language);


    public GLADsSystem(IntPtr _self) : base( _self ) {}
    /// <summary>
    /// The native int is returned unchanged and is not marshalled as bool, so callers decide what
    /// zero and nonzero mean.
    /// </summary>
    public int GLAdsOnBackPressed()
    {
      int returnVar;
      returnVar = GLADsSystem_GLAdsOnBackPressed( ((INativeReference)this).Self );
      return returnVar;
    }
    public int GLAdsIsBannerMRAIDExpanded()
    {
      int returnVar;
      returnVar = GLADsSystem_GLAdsIsBannerMRAIDExpanded( ((INativeReference)this).Self );
      return returnVar;
    }
    public void GLAdsOnControllerEvent( UInt32 controllerEvent, double value)
    {

      GLADsSystem_GLAdsOnControllerEvent( ((INativeReference)this).Self , controllerEvent, value);
    }
    /// <summary>
    /// width and height are forwarded as raw addresses, with no allocation or read-back here. The
    /// caller owns that memory and has to keep it valid for the whole call.
    /// </summary>
    public void GLAdsGetBannerSize( IntPtr width, IntPtr height, int renderWidth, int renderHeight)
    {

      GLADsSystem_GLAdsGetBannerSize( ((INativeReference)this).Self , width, height, renderWidth, renderHeight);
    }
    public int GLAdsGetQueryTimeout( UInt32 adType)
    {
      int returnVar;
      returnVar = GLADsSystem_GLAdsGetQueryTimeout( ((INativeReference)this).Self , adType );
      return returnVar;
    }
    public void GLAdsSetGameLanguage( string language)
    {
      
      GLADsSystem_GLAdsSetGameLanguage( ((INativeReference)this).Self , language );
    }
  }
}
