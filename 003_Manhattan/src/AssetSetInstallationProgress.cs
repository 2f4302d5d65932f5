/*
 * Wraps a native progress object for installing a set of assets and exposes its parts as managed
 * wrappers. The download and post-process child progresses are fetched from the native side on
 * first read and then cached. Each per-asset query builds a fresh wrapper and keeps it in a list
 * so that disposal can release it. Elapsed pause and active times come back from the native side
 * as unsigned counts and are converted to TimeSpan. Each native call first checks that the handle
 * is non-zero, and disposal releases the cached children before the base releases its own handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Manhattan
{
	public class AssetSetInstallationProgress : Progress
	{
		/// <summary>
		/// Stays null until DownloadProgress is first read, and is disposed with this object only
		/// when Dispose is called explicitly.
		/// </summary>
		Progress mDownloadProgressCache = null;
		Progress mPostProcessProgressCache = null;
		/// <summary>
		/// Holds every wrapper handed out by GetAssetProgress, including null entries, so they can
		/// be disposed together; it only grows until disposal.
		/// </summary>
		List<AssetInstallationProgress> mProgressCacheList = new List<AssetInstallationProgress>();
		/// <summary>
		/// Guards Dispose2 so that the children and the base are released at most once, even if
		/// disposal runs again.
		/// </summary>
		bool mDisposed = false;

		#region Constructor / Destructor

		/// <summary>
		/// Hands the native pointer to the base class; the calls below read it back through
		/// INativeReference.Self.
		/// </summary>
		public AssetSetInstallationProgress(IntPtr _self) : base(_self)
		{
		}

		

		/// <summary>
		/// This overrides the base disposal; the cached child wrappers are released here before
		/// the base disposal runs.
		/// </summary>
		protected override void Dispose2(bool disposing)
		{
			if (mDisposed)
				return;

			// Children are disposed only on an explicit Dispose; on the finalizer path this method
			// leaves them alone.
			if (disposing)
			{
				// Get rid of managed resources, call Dispose of member variables that implement
				// IDisposable and set to null.

				mDownloadProgressCache?.Dispose();
				mPostProcessProgressCache?.Dispose();

				foreach (var progress in mProgressCacheList)
					progress?.Dispose();
			}

			// The flag is set before the base runs, so any later call to this method returns at
			// the guard above.
			mDisposed = true;
			base.Dispose2(disposing);
		}

		#endregion

		#region DownloadProgress

		public Progress DownloadProgress
		{
			get
			{
				// A null result from the native side is not cached, so reading the property again
				// repeats the native call.
				if (mDownloadProgressCache == null)
				{
					mDownloadProgressCache = Internal_GetDownloadProgress();
				}

				return mDownloadProgressCache;
			}
		}

		#endregion

		#region PostProcessProgress

		public Progress PostProcessProgress
		{
			get
			{
				// Same lazy caching as DownloadProgress: a null result is fetched again on the
				// next read.
				if (mPostProcessProgressCache == null)
				{
					mPostProcessProgressCache = Internal_GetPostProcessProgress();
				}

				return mPostProcessProgressCache;
			}
		}

		#endregion

		#region GetAssetProgress

		/// <summary>
		/// Each call builds a new wrapper, even for an asset already asked about, and records it in
		/// the cache list, so calling this in a loop grows the list until disposal.
		/// </summary>
		public AssetInstallationProgress GetAssetProgress(Asset i_asset)
		{
			var progress = Internal_GetAssetProgress(i_asset);

			mProgressCacheList.Add(progress);

			return progress;
		}

		#endregion

		#region ElapsedPause

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern ulong AssetSetInstallationProgressAdapter_ComputeElapsedPause(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal ulong ComputeElapsedPause()
		{
			// A zero handle means the native object was released, so the call throws instead of
			// passing a null pointer across.
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			ulong returnCsValue;
			returnCsValue = 0;
			returnCsValue = AssetSetInstallationProgressAdapter_ComputeElapsedPause((this as INativeReference).Self);
			return returnCsValue;
		}
		//-------------------------------------^

		public TimeSpan ElapsedPause
		{
			get
			{
				// The native count is divided by 100 to form ticks, so 1,500,000,000 becomes
				// 15,000,000 ticks, or 1.5 seconds; integer division drops any remainder below
				// 100.
				return TimeSpan.FromTicks((long)ComputeElapsedPause() / 100);
			}
		}

		#endregion

		#region TimeElapsed

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern ulong AssetSetInstallationProgressAdapter_ComputeElapsedActive(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal ulong ComputeElapsedActive()
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			ulong returnCsValue;
			returnCsValue = 0;
			returnCsValue = AssetSetInstallationProgressAdapter_ComputeElapsedActive((this as INativeReference).Self);
			return returnCsValue;
		}
		//-------------------------------------^

		public TimeSpan ElapsedActive
		{
			get
			{
				// Same conversion as ElapsedPause: a native value of 250 becomes 2 ticks, and the
				// remaining 50 are lost.
				return TimeSpan.FromTicks((long)ComputeElapsedActive() / 100);
			}
		}

		#endregion

		#region Internal_GetDownloadProgress

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern System.IntPtr AssetSetInstallationProgressAdapter_Internal_GetDownloadProgress(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal Progress Internal_GetDownloadProgress()
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			System.IntPtr returnCsValue;
			returnCsValue = default(System.IntPtr);
			returnCsValue = AssetSetInstallationProgressAdapter_Internal_GetDownloadProgress((this as INativeReference).Self);

			// A zero pointer from the native side becomes null rather than a wrapper around
			// nothing, which is what lets the property getters retry.
			if (returnCsValue == IntPtr.Zero)
			{
				return null;
			}
			else
			{
				return new Progress(returnCsValue);
			}
		}
		//-------------------------------------^

		#endregion

		#region Internal_GetPostProcessProgress

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern System.IntPtr AssetSetInstallationProgressAdapter_Internal_GetPostProcessProgress(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal Progress Internal_GetPostProcessProgress()
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			System.IntPtr returnCsValue;
			returnCsValue = default(System.IntPtr);
			returnCsValue = AssetSetInstallationProgressAdapter_Internal_GetPostProcessProgress((this as INativeReference).Self);
			if (returnCsValue == IntPtr.Zero)
			{
				return null;
			}
			else
			{
				return new Progress(returnCsValue);
			}
		}
		//-------------------------------------^

		#endregion

		#region Internal_GetAssetProgress

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern System.IntPtr AssetSetInstallationProgressAdapter_Internal_GetAssetProgress(System.IntPtr self, System.IntPtr i_asset);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		internal AssetInstallationProgress Internal_GetAssetProgress(Manhattan.Asset i_asset)
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			System.IntPtr returnCsValue;
			returnCsValue = default(System.IntPtr);
			// Throws NullReferenceException if i_asset is null, because its native pointer is read
			// during the call.
			returnCsValue = AssetSetInstallationProgressAdapter_Internal_GetAssetProgress((this as INativeReference).Self, i_asset.GetCPlusPlusInstance());

			if (returnCsValue == IntPtr.Zero)
			{
				return null;
			}
			else
			{
				// This is the wrapper that GetAssetProgress adds to its list for later disposal.
				return new AssetInstallationProgress(returnCsValue);
			}
		}
		//-------------------------------------^

		#endregion
	}
}
