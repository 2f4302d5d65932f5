/*
 * Wraps a native context for an asset that is ready to download, letting managed code start the
 * download or cancel it, and read installation progress. Both actions return a new Result wrapper,
 * or null when native code returns a zero pointer. Progress is fetched once through GetProgress
 * and cached; Dispose2 disposes that cached wrapper on explicit disposal before handing over to
 * AssetContext.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/AssetReadyForDownloadContext C++ class
	public class AssetReadyForDownloadContext : AssetContext
	{

		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetReadyForDownloadContextAdapter_Download")]
		static private extern System.IntPtr AssetReadyForDownloadContextAdapter_Download(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetReadyForDownloadContextAdapter_Cancel")]
		static private extern System.IntPtr AssetReadyForDownloadContextAdapter_Cancel(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetReadyForDownloadContextAdapter_GetProgress")]
		static private extern System.IntPtr AssetReadyForDownloadContextAdapter_GetProgress(System.IntPtr self);
		private bool mDisposed=false;
		/// <summary>
		/// The mDisposed flag stops a second call from disposing the cached progress again or
		/// calling the base twice; on the finalizer path only the base cleanup runs.
		/// </summary>
		protected override void Dispose2(bool disposing)
        {
			if(mDisposed)
				return;
			if(disposing)
			{
				mProgressCache?.Dispose();
			}
			mDisposed = true;
			base.Dispose2(disposing);
		}
		#endregion
		
		
		private AssetInstallationProgress mProgressCache;
		
        public AssetInstallationProgress Progress
		{ 
	    	get
			{
	    		// Lazy fetch: nothing is cached while native code returns a zero pointer, so each
	    		// read retries.
	    		if (mProgressCache == null)
				{ 
					mProgressCache = GetProgress();
				}
				return mProgressCache;
			}
		}
		


		//PUBLIC ASSET CONSTRUCTOR
		public AssetReadyForDownloadContext(System.IntPtr _self) : base(_self)
        {
        }


		//GETTERS CPP METHODS
		
        public Result Download()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetReadyForDownloadContextAdapter_Download(((INativeReference)this).Self);
			// Every call to Download builds a separate Result wrapper; null means native code
			// returned no result object.
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        public Result Cancel()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetReadyForDownloadContextAdapter_Cancel(((INativeReference)this).Self);
			// Cancel returns null in the same way when native code gives back a zero pointer.
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// Only the wrapper stored by the Progress property is disposed with this context; wrappers
        /// from direct calls are not tracked.
        /// </summary>
        internal AssetInstallationProgress GetProgress()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetReadyForDownloadContextAdapter_GetProgress(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.AssetInstallationProgress(ret);
        }
		

	}
}
