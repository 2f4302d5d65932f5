/*
 * Supplies a built-in reaction to each per-asset installation event by forwarding the callback to
 * a native default handler. Each of the six overrides calls a matching internal method. That
 * method checks that this strategy's native handle is still set and then passes both that handle
 * and the context's native pointer to the native function. No state is kept here beyond the handle
 * held by the base class, and no method returns a value, so any effect of a default handler
 * happens on the native side.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	/// <summary>
	/// Overriding one event in a subclass replaces only that forwarding; the other events keep the
	/// native defaults.
	/// </summary>
	public class DefaultInstallationStrategy : InstallationStrategy
	{

		#region Constructor / Destructor

		/// <summary>
		/// Wraps an existing native strategy object; every Default method below passes this pointer
		/// as its first argument.
		/// </summary>
		public DefaultInstallationStrategy(IntPtr _self) : base(_self)
		{
		}

		#endregion

		#region DefaultOnReadyForDownload

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void DefaultInstallationStrategyAdapter_DefaultOnReadyForDownload(System.IntPtr self, System.IntPtr i_context);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal void DefaultOnReadyForDownload(Manhattan.AssetReadyForDownloadContext i_context)
		{
			// The strategy's handle is checked before the context is touched, so a released
			// strategy throws here even when i_context is null.
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}
			// i_context must be non-null; reading its native pointer on null throws
			// NullReferenceException before any native call.
			DefaultInstallationStrategyAdapter_DefaultOnReadyForDownload((this as INativeReference).Self, i_context.GetCPlusPlusInstance());
		}
		//-------------------------------------^

		#endregion

		#region DefaultOnDownloadError

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void DefaultInstallationStrategyAdapter_DefaultOnDownloadError(System.IntPtr self, System.IntPtr i_context);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal void DefaultOnDownloadError(Manhattan.AssetDownloadErrorContext i_context)
		{
			// Same guard as DefaultOnReadyForDownload: a zero handle throws before the error
			// context is read.
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}
			// The native handler returns nothing, so this method cannot report whether the error
			// was handled.
			DefaultInstallationStrategyAdapter_DefaultOnDownloadError((this as INativeReference).Self, i_context.GetCPlusPlusInstance());
		}
		//-------------------------------------^

		#endregion

		#region DefaultOnReadyForPostProcess

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void DefaultInstallationStrategyAdapter_DefaultOnReadyForPostProcess(System.IntPtr self, System.IntPtr i_context);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal void DefaultOnReadyForPostProcess(Manhattan.AssetReadyForPostProcessContext i_context)
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}
			// Passes both native pointers; a null i_context throws while its pointer is being
			// read.
			DefaultInstallationStrategyAdapter_DefaultOnReadyForPostProcess((this as INativeReference).Self, i_context.GetCPlusPlusInstance());
		}
		//-------------------------------------^

		#endregion

		#region DefaultOnPostProcessError

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void DefaultInstallationStrategyAdapter_DefaultOnPostProcessError(System.IntPtr self, System.IntPtr i_context);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal void DefaultOnPostProcessError(Manhattan.AssetPostProcessErrorContext i_context)
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}
			// Same shape as the other Default methods: check the handle, then forward the
			// post-process error context.
			DefaultInstallationStrategyAdapter_DefaultOnPostProcessError((this as INativeReference).Self, i_context.GetCPlusPlusInstance());
		}
		//-------------------------------------^

		#endregion

		#region DefaultOnDownloadStarted

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void DefaultInstallationStrategyAdapter_DefaultOnDownloadStarted(System.IntPtr self, System.IntPtr i_context);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal void DefaultOnDownloadStarted(Manhattan.AssetDownloadStartedContext i_context)
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}
			// Forwards the download-started context unchanged; nothing is stored on the managed
			// side.
			DefaultInstallationStrategyAdapter_DefaultOnDownloadStarted((this as INativeReference).Self, i_context.GetCPlusPlusInstance());
		}
		//-------------------------------------^

		#endregion

		#region DefaultOnInstalled

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void DefaultInstallationStrategyAdapter_DefaultOnInstalled(System.IntPtr self, System.IntPtr i_context);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal void DefaultOnInstalled(Manhattan.AssetInstalledContext i_context)
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}
			// Last of the six forwarders, with the same handle check and null-context behaviour as
			// the rest.
			DefaultInstallationStrategyAdapter_DefaultOnInstalled((this as INativeReference).Self, i_context.GetCPlusPlusInstance());
		}
		//-------------------------------------^

		#endregion

		#region OnDownloadError

		public DefaultInstallationStrategy()
		{

		}
		public override void OnDownloadError(AssetDownloadErrorContext i_context)
		{
			// Forwards unchanged to the native default; a subclass override that does not call it
			// loses that handling.
			DefaultOnDownloadError(i_context);
		}

		#endregion

		#region OnReadyForDownload

		public override void OnReadyForDownload(AssetReadyForDownloadContext i_context) 
		{
			// Each override adds nothing of its own, so the native default alone decides the
			// reaction.
			DefaultOnReadyForDownload(i_context);
		}

		#endregion

		#region OnDownloadStarted

		public override void OnDownloadStarted(AssetDownloadStartedContext i_context)
		{
			// Throws NullReferenceException through DefaultOnDownloadStarted if this strategy's
			// native memory has been released.
			DefaultOnDownloadStarted(i_context);
		}

		#endregion

		#region OnInstalled

		public override void OnInstalled(AssetInstalledContext i_context)
		{
			// Forwards the installed context to the matching native default handler.
			DefaultOnInstalled(i_context);
		}

		#endregion

		#region OnPostProcessError

		public override void OnPostProcessError(AssetPostProcessErrorContext i_context)
		{
			// Forwards post-process errors in the same way OnDownloadError forwards download
			// errors.
			DefaultOnPostProcessError(i_context);
		}

		#endregion

		public override void OnReadyForPostProcess(AssetReadyForPostProcessContext i_context)
		{
			// Completes the set of six overrides, each of which pairs with exactly one Default
			// method above.
			DefaultOnReadyForPostProcess(i_context);
		}
	}
}
