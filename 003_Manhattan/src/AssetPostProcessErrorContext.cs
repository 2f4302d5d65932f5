/*
 * Wraps a native post-processing error context, offering the same choices as the download error
 * context: read the result, ask whether the error is recoverable, then retry, retry after a delay,
 * cancel or fail. It has no progress cache and no retry count, so it does not override Dispose2
 * and leaves cleanup to AssetContext. Each member checks the native pointer from
 * INativeReference.Self, throws NullReferenceException when it is zero, and otherwise calls the
 * matching Cdecl export; pointer results are wrapped in new Result objects or returned as null.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/AssetPostProcessErrorContext C++ class
	public class AssetPostProcessErrorContext : AssetContext
	{

		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_GetResult")]
		static private extern System.IntPtr AssetPostProcessErrorContextAdapter_GetResult(System.IntPtr self);
		/// <summary>
		/// U1 marshalling reads the native bool as one byte.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_IsErrorRecoverable")]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		static private extern bool AssetPostProcessErrorContextAdapter_IsErrorRecoverable(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_Retry")]
		static private extern System.IntPtr AssetPostProcessErrorContextAdapter_Retry(System.IntPtr self);
		/// <summary>
		/// Receives the delay already converted by the public TimeSpan overload.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_RetryIn")]
		static private extern System.IntPtr AssetPostProcessErrorContextAdapter_RetryIn(System.IntPtr self, ulong i_duration);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_Cancel")]
		static private extern System.IntPtr AssetPostProcessErrorContextAdapter_Cancel(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_Fail")]
		static private extern void AssetPostProcessErrorContextAdapter_Fail(System.IntPtr self);
		#endregion
		
		
        /// <summary>
        /// Ticks count 100 ns units, so multiplying by 100 gives nanoseconds: a 250 ms TimeSpan is
        /// 2,500,000 ticks and is passed on as 250,000,000.
        /// </summary>
        public Result RetryIn(System.TimeSpan i_duration) { return RetryIn((ulong)(i_duration.Ticks * 100)); }

		//PUBLIC ASSET CONSTRUCTOR
		public AssetPostProcessErrorContext(System.IntPtr _self) : base(_self)
        {
        }


		//SETTERS/GETTERS CPP CLASS MEMBERS
		
        public Result Result { get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); var ret = AssetPostProcessErrorContextAdapter_GetResult(((INativeReference)this).Self); if(ret == System.IntPtr.Zero) return null; return new Manhattan.Result(ret); } }
		

		//GETTERS CPP METHODS
		
        public bool IsErrorRecoverable()
        {
            // After the handle is released this throws instead of reporting false.
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			bool ret = (bool)false;
			ret = AssetPostProcessErrorContextAdapter_IsErrorRecoverable(((INativeReference)this).Self);
			return ret;
        }

        public Result Retry()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetPostProcessErrorContextAdapter_Retry(((INativeReference)this).Self);
			// A zero pointer from native Retry is reported as null, so callers must check the
			// returned Result before using it.
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// Internal entry taking the raw value; the public TimeSpan overload is the path that
        /// converts from ticks.
        /// </summary>
        internal Result RetryIn(ulong i_duration)
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetPostProcessErrorContextAdapter_RetryIn(((INativeReference)this).Self, i_duration);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// Cancel follows the same pattern and also yields null when native code returns no result
        /// object.
        /// </summary>
        public Result Cancel()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
		
			System.IntPtr ret = default(System.IntPtr);
			ret = AssetPostProcessErrorContextAdapter_Cancel(((INativeReference)this).Self);
			if(ret == System.IntPtr.Zero)
				return null;
			return new Manhattan.Result(ret);
        }

        /// <summary>
        /// Fail returns nothing; the zero-handle check still runs first, on the same line as the
        /// native call.
        /// </summary>
        public void Fail()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");		AssetPostProcessErrorContextAdapter_Fail(((INativeReference)this).Self);
        }
		

	}
}
