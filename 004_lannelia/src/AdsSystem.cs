/*
 * A thin managed wrapper over the native ad functions in nativeengine. Each public method passes
 * the object's native pointer (Self, taken from the base class) and its own arguments to the
 * matching Cdecl export, and returns that export's int result unchanged. Nothing is stored on the
 * managed side, so all ad state stays in native code. ChangeBannerPosition and
 * ChangeNativePosition take no location or layout name, only geometry.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using reactor;

namespace lannelia
{
	public class AdsSystem : OnlineSystem
	{
		/// <summary>
		/// StringBuilder arguments are marshaled as null-terminated ANSI (LPStr) buffers; the
		/// runtime copies their text in and copies any native changes back out after the call.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_ShowBanner(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder location, int pos_x, int pos_y, int anchor);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_ChangeBannerPosition(IntPtr self, int pos_x, int pos_y, int anchor);
		/// <summary>
		/// Here position and size are unsigned while renderWidth and renderHeight are signed,
		/// unlike the banner calls, which take signed coordinates plus an anchor.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_ShowNativeAds(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder location, uint pos_x, uint pos_y, uint size_x, uint size_y, int renderWidth, int renderHeight, [MarshalAs(UnmanagedType.LPStr)] StringBuilder layoutName);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_ChangeNativePosition(IntPtr self, uint pos_x, uint pos_y, uint size_x, uint size_y, int renderWidth, int renderHeight);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_ShowInterstitial(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder location);
		/// <summary>
		/// waitForDelivery is marshaled as a single byte (U1), 1 for true and 0 for false, rather
		/// than a four-byte BOOL.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_ShowIncentivized(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder location, [MarshalAs(UnmanagedType.U1)] bool waitForDelivery);
		/// <summary>
		/// adType is a plain int chosen by the caller and forwarded without any check.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_HideAd(IntPtr self, int adType);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern int AdsSystem_CheckAdAvailable(IntPtr self, int adType, [MarshalAs(UnmanagedType.LPStr)] StringBuilder location);

		/// <summary>
		/// Hands the native pointer to the base constructor; every wrapper below reads it back as
		/// Self.
		/// </summary>
		public AdsSystem (IntPtr _self) : base(_self)
		{}

		public int ShowBanner([MarshalAs(UnmanagedType.LPStr)] StringBuilder location, int pos_x, int pos_y, int anchor)
		{
			return AdsSystem_ShowBanner(this.Self, location, pos_x, pos_y, anchor);
		}

		public int ChangeBannerPosition(int pos_x, int pos_y, int anchor)
		{
			return AdsSystem_ChangeBannerPosition(this.Self, pos_x, pos_y, anchor);
		}

		public int ShowNativeAds([MarshalAs(UnmanagedType.LPStr)] StringBuilder location, uint pos_x, uint pos_y, uint size_x, uint size_y, int renderWidth, int renderHeight, [MarshalAs(UnmanagedType.LPStr)] StringBuilder layoutName)
		{
			return AdsSystem_ShowNativeAds(this.Self, location, pos_x, pos_y, size_x, size_y, renderWidth, renderHeight, layoutName);
		}

		public int ChangeNativePosition(uint pos_x, uint pos_y, uint size_x, uint size_y, int renderWidth, int renderHeight)
		{
			return AdsSystem_ChangeNativePosition(this.Self, pos_x, pos_y, size_x, size_y, renderWidth, renderHeight);
		}

		public int ShowInterstitial([MarshalAs(UnmanagedType.LPStr)] StringBuilder location)
		{
			return AdsSystem_ShowInterstitial(this.Self, location);
		}

		public int ShowIncentivized([MarshalAs(UnmanagedType.LPStr)] StringBuilder location, [MarshalAs(UnmanagedType.U1)] bool waitForDelivery)
		{
			return AdsSystem_ShowIncentivized(this.Self, location, waitForDelivery);
		}

		public int HideAd(int adType)
		{
			return AdsSystem_HideAd(this.Self, adType);
		}

		public int CheckAdAvailable(int adType, [MarshalAs(UnmanagedType.LPStr)] StringBuilder location)
		{
			return AdsSystem_CheckAdAvailable(this.Self, adType, location);
		}
	}
}
