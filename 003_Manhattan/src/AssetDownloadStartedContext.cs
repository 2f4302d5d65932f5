/*
 * Wraps a native download-started context that owns its native pointer directly instead of
 * inheriting from AssetContext. It exposes the asset being downloaded and a lazily cached Progress
 * wrapper. Disposal runs in a fixed order: the cached progress wrapper is disposed, the Disposing
 * event fires, then the native object is destructed and the pointer zeroed, after which every
 * accessor throws NullReferenceException.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/AssetDownloadStartedContext C++ class
	public class AssetDownloadStartedContext : System.IDisposable, INativeReference
	{

        /// <summary>
        /// All members read the pointer through this explicit interface property, so their zero
        /// check sees the value that CloseHandle clears.
        /// </summary>
        [DoNotSerialize]
        System.IntPtr INativeReference.Self { get { return self; }}
		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadStartedContextAdapter_Destruct")]
		static private extern void AssetDownloadStartedContextAdapter_Destruct(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadStartedContextAdapter_GetAsset")]
		static private extern System.IntPtr AssetDownloadStartedContextAdapter_GetAsset(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadStartedContextAdapter_GetProgress")]
		static private extern System.IntPtr AssetDownloadStartedContextAdapter_GetProgress(System.IntPtr self);
		private bool mDisposed=false;
		/// <summary>
		/// Called from Dispose2 before the handle closes; its own mDisposed flag keeps the progress
		/// wrapper from being disposed twice.
		/// </summary>
		private void OnDispose(bool disposing)
        {
			if(mDisposed)
				return;
			if(disposing)
			{
				mProgressCache?.Dispose();
			}
			mDisposed = true;
		}
		#endregion
		
		
		private Progress mProgressCache;
		
        public Progress Progress
		{ 
	    	get
			{
	    		// A zero pointer from native code leaves the cache null, so the next read tries
	    		// again.
	    		if (mProgressCache == null)
				{ 
					mProgressCache = GetProgress();
				}
				return mProgressCache;
			}
		}
		


		//PUBLIC ASSET CONSTRUCTOR
		internal AssetDownloadStartedContext(System.IntPtr _self)
        {
            InitSelf(_self);
        }

        internal void InitSelf(System.IntPtr _self)
        {
           self = _self;
        }
        
		
		[DoNotSerialize]
        private System.IntPtr self;
        private bool disposed = false;
		
		internal System.IntPtr GetCPlusPlusInstance()
        {
          return self;
        }
        
        /// <summary>
        /// Zeroing self after the native destruct makes a repeated call a no-op and makes later
        /// accessor calls fail fast.
        /// </summary>
        private void CloseHandle()
        {
            if(self != System.IntPtr.Zero)
            {
                AssetDownloadStartedContextAdapter_Destruct(self);
                self = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Suppressing finalization after the explicit path means the finalizer never destructs the
        /// native object a second time.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose2(true);
            System.GC.SuppressFinalize(this);
        }
        
		public void Dispose()
        {
            (this as System.IDisposable).Dispose();
        }

        protected event System.Action Disposing;

        /// <summary>
        /// The disposed flag makes this idempotent; on the finalizer path (disposing false) only
        /// the native handle is closed, while the progress wrapper and Disposing subscribers are
        /// left alone.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if(!disposed)
            {
            	OnDispose(disposing);
            	
	            if(disposing)
	            {
					Disposing?.Invoke();
 	            }
              	// Runs after the Disposing event, so subscribers are notified while self is still
              	// non-zero.
              	CloseHandle();
 	            disposed = true;
            }
        }

        ~AssetDownloadStartedContext() {
            Dispose2(false);
        }

		//SETTERS/GETTERS CPP CLASS MEMBERS
		
        public Asset Asset { get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); var ret = AssetDownloadStartedContextAdapter_GetAsset(((INativeReference)this).Self); if(ret == System.IntPtr.Zero) return null; return new Manhattan.Asset(ret); } }

		

		//GETTERS CPP METHODS
		
        internal Progress GetProgress()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetDownloadStartedContextAdapter_GetProgress(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			// Each call makes a new Progress wrapper; only the one stored by the Progress property
			// is disposed with this context.
			return new Manhattan.Progress(ret);
        }
		

	}
}
