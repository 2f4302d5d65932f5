/*
 * Wraps a native asset-installed context, adding only a lazily cached AssetInstallationProgress to
 * what AssetContext provides. The first read of Progress asks native code for the progress object
 * and keeps the wrapper, and the Dispose2 override disposes that wrapper on explicit disposal and
 * then hands over to the base class.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/AssetInstalledContext C++ class
	public class AssetInstalledContext : AssetContext
	{

		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetInstalledContextAdapter_GetProgress")]
		static private extern System.IntPtr AssetInstalledContextAdapter_GetProgress(System.IntPtr self);
		private bool mDisposed=false;
		/// <summary>
		/// Runs once thanks to mDisposed; the progress wrapper is skipped on the finalizer path,
		/// and base.Dispose2 is called on the first run either way.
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
	    		// A zero pointer from native code leaves the cache null, so later reads try again.
	    		if (mProgressCache == null)
				{ 
					mProgressCache = GetProgress();
				}
				return mProgressCache;
			}
		}
		


		//PUBLIC ASSET CONSTRUCTOR
		public AssetInstalledContext(System.IntPtr _self) : base(_self)
        {
        }


		//GETTERS CPP METHODS
		
        internal AssetInstallationProgress GetProgress()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetInstalledContextAdapter_GetProgress(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.AssetInstallationProgress(ret);
        }
		

	}
}
