/*
 * Wraps a native asset-download error context so managed code can inspect a failed download and
 * choose how to continue: read the result and retry count, ask whether the error is recoverable,
 * then retry now, retry after a delay, cancel or fail. Every public member first checks the native
 * pointer exposed through INativeReference.Self and throws NullReferenceException once it is zero,
 * then forwards to the matching Cdecl export of nativeengine.dll. Pointer results become new
 * managed wrappers, and a zero pointer becomes null. The progress wrapper is fetched once, cached,
 * and disposed together with this object.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/AssetDownloadErrorContext C++ class
	public class AssetDownloadErrorContext : AssetContext
	{

		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_GetResult")]
		static private extern System.IntPtr AssetDownloadErrorContextAdapter_GetResult(System.IntPtr self);
		/// <summary>
		/// The native bool is marshalled as a single byte (U1), so the managed signature matches a
		/// one-byte C++ bool rather than the four-byte default.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_IsErrorRecoverable")]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		static private extern bool AssetDownloadErrorContextAdapter_IsErrorRecoverable(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_Retry")]
		static private extern System.IntPtr AssetDownloadErrorContextAdapter_Retry(System.IntPtr self);
		/// <summary>
		/// Takes the delay as an unsigned 64-bit count, which the public TimeSpan overload computes
		/// before calling through.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_RetryIn")]
		static private extern System.IntPtr AssetDownloadErrorContextAdapter_RetryIn(System.IntPtr self, ulong i_duration);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_Cancel")]
		static private extern System.IntPtr AssetDownloadErrorContextAdapter_Cancel(System.IntPtr self);
		/// <summary>
		/// Unlike the other actions, Fail returns nothing from native code, so the managed Fail has
		/// no Result to hand back.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_Fail")]
		static private extern void AssetDownloadErrorContextAdapter_Fail(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_GetProgress")]
		static private extern System.IntPtr AssetDownloadErrorContextAdapter_GetProgress(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetDownloadErrorContextAdapter_GetDownloadRetryCount")]
		static private extern ulong AssetDownloadErrorContextAdapter_GetDownloadRetryCount(System.IntPtr self);
		/// <summary>
		/// Guards this class's own cleanup so a second Dispose2 call neither disposes the cached
		/// progress again nor calls the base a second time.
		/// </summary>
		private bool mDisposed=false;
		/// <summary>
		/// The cached progress wrapper is disposed only when disposing is true, that is on an
		/// explicit Dispose, because during finalization that managed object may already have been
		/// finalized; base.Dispose2 runs after this class's own cleanup on either path.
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
		
		
		/// <summary>
		/// Holds the progress wrapper after the first successful read of Progress; it stays null
		/// until then, or for as long as native code keeps returning a zero pointer.
		/// </summary>
		private AssetInstallationProgress mProgressCache;
		
        public AssetInstallationProgress Progress
		{ 
	    	get
			{
	    		// If GetProgress yields null, nothing is cached and the next read asks native code
	    		// again.
	    		if (mProgressCache == null)
				{ 
					mProgressCache = GetProgress();
				}
				return mProgressCache;
			}
		}
		

        /// <summary>
        /// A TimeSpan tick is 100 ns, so Ticks * 100 is the duration in nanoseconds: 1.5 s is
        /// 15,000,000 ticks and is passed on as 1,500,000,000.
        /// </summary>
        public Result RetryIn(System.TimeSpan i_duration) { return RetryIn((ulong)(i_duration.Ticks * 100)); }

		//PUBLIC ASSET CONSTRUCTOR
		public AssetDownloadErrorContext(System.IntPtr _self) : base(_self)
        {
        }


		//SETTERS/GETTERS CPP CLASS MEMBERS
		
        public Result Result { get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); var ret = AssetDownloadErrorContextAdapter_GetResult(((INativeReference)this).Self); if(ret == System.IntPtr.Zero) return null; return new Manhattan.Result(ret); } }
		
        /// <summary>
        /// Read from native code on every access and never cached, so each read reflects the native
        /// value at that moment.
        /// </summary>
        public ulong DownloadRetryCount { get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); return AssetDownloadErrorContextAdapter_GetDownloadRetryCount(((INativeReference)this).Self); } }

		

		//GETTERS CPP METHODS
		
        public bool IsErrorRecoverable()
        {
            // Once the handle is zero no native call is attempted; the check throws first.
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			bool ret = (bool)false;
			ret = AssetDownloadErrorContextAdapter_IsErrorRecoverable(((INativeReference)this).Self);
			return ret;
        }

        public Result Retry()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetDownloadErrorContextAdapter_Retry(((INativeReference)this).Self);
			// Each call builds a new Result wrapper around the returned pointer, so two calls
			// never share one, and a zero pointer yields null instead of a wrapper.
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// Internal overload taking the raw value in the same unit the TimeSpan overload produces,
        /// so code inside the assembly can pass it directly.
        /// </summary>
        internal Result RetryIn(ulong i_duration)
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetDownloadErrorContextAdapter_RetryIn(((INativeReference)this).Self, i_duration);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        public Result Cancel()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetDownloadErrorContextAdapter_Cancel(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// The zero-handle check and the native call share one line; a released handle throws
        /// before Fail reaches native code.
        /// </summary>
        public void Fail()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");		AssetDownloadErrorContextAdapter_Fail(((INativeReference)this).Self);
        }

        /// <summary>
        /// Backs the cached Progress property; each direct call makes a fresh
        /// AssetInstallationProgress wrapper that the cache does not track, so only the wrapper
        /// stored by Progress is disposed with this context.
        /// </summary>
        internal AssetInstallationProgress GetProgress()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetDownloadErrorContextAdapter_GetProgress(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.AssetInstallationProgress(ret);
        }
		

	}
}
