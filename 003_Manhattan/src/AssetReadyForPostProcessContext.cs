/*
 * Wraps a native context for an asset that is ready for post-processing, letting managed code
 * start post-processing or cancel it, and read installation progress. Both actions forward to
 * native code and return a new Result wrapper, or null for a zero pointer. The progress wrapper is
 * fetched on first read of Progress, cached, and disposed by the Dispose2 override on explicit
 * disposal before AssetContext cleans up.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/AssetReadyForPostProcessContext C++ class
	public class AssetReadyForPostProcessContext : AssetContext
	{

		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetReadyForPostProcessContextAdapter_PostProcess")]
		static private extern System.IntPtr AssetReadyForPostProcessContextAdapter_PostProcess(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetReadyForPostProcessContextAdapter_Cancel")]
		static private extern System.IntPtr AssetReadyForPostProcessContextAdapter_Cancel(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetReadyForPostProcessContextAdapter_GetProgress")]
		static private extern System.IntPtr AssetReadyForPostProcessContextAdapter_GetProgress(System.IntPtr self);
		private bool mDisposed=false;
		/// <summary>
		/// Guarded by mDisposed so the cached progress is disposed at most once, and skipped
		/// entirely on the finalizer path where disposing is false.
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
	    		// If native code returns no progress object the cache stays null and the next read
	    		// asks again.
	    		if (mProgressCache == null)
				{ 
					mProgressCache = GetProgress();
				}
				return mProgressCache;
			}
		}
		


		//PUBLIC ASSET CONSTRUCTOR
		public AssetReadyForPostProcessContext(System.IntPtr _self) : base(_self)
        {
        }


		//GETTERS CPP METHODS
		
        public Result PostProcess()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetReadyForPostProcessContextAdapter_PostProcess(((INativeReference)this).Self);
			// A zero pointer from native PostProcess becomes null rather than an empty wrapper.
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        public Result Cancel()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetReadyForPostProcessContextAdapter_Cancel(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// Each direct call wraps a fresh AssetInstallationProgress; only the one cached by
        /// Progress is disposed with this context.
        /// </summary>
        internal AssetInstallationProgress GetProgress()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetReadyForPostProcessContextAdapter_GetProgress(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.AssetInstallationProgress(ret);
        }
		

	}
}
