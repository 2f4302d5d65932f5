/*
 * Wraps a native download configuration holding a maximum range size in bytes, a
 * bandwidth-measurement switch, a bandwidth threshold and an idle timeout in whole seconds. A
 * managed object either creates its native counterpart through a constructor, which calls a
 * virtual ConstructNative that stores the new pointer via InitSelf, or adopts an existing pointer
 * through the internal constructor. Every property read and write goes straight to the native
 * object after a zero-pointer check, so no value is kept on the managed side. Disposing,
 * explicitly or from the finalizer, destructs the native object once and zeroes the pointer.
 */
namespace Manhattan
{

	//Generated wrapper for AssetInstaller/DownloadConfiguration C++ class
	public class DownloadConfiguration : System.IDisposable, INativeReference
	{

		#region External
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_Destruct")]
		static private extern void DownloadConfigurationAdapter_Destruct(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_Construct_")]
		static private extern System.IntPtr DownloadConfigurationAdapter_Construct_();
		/// <summary>
		/// The four arguments are passed in the order of the constructor parameters, with the bool
		/// marshalled as a single byte.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64")]
		static private extern System.IntPtr DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64(ulong i_maxRangeSizeInBytes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, ulong i_idleTimeOut);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_SetMaxRangeSizeInBytes")]
		static private extern void DownloadConfigurationAdapter_SetMaxRangeSizeInBytes(System.IntPtr self, ulong i_value);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_GetMaxRangeSizeInBytes")]
		static private extern ulong DownloadConfigurationAdapter_GetMaxRangeSizeInBytes(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive")]
		static private extern void DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive(System.IntPtr self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool i_value);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_GetIsBandwidthMeasurementActive")]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		static private extern bool DownloadConfigurationAdapter_GetIsBandwidthMeasurementActive(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs")]
		static private extern void DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs(System.IntPtr self, double i_value);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_GetBandwidthThreasholdInKBs")]
		static private extern double DownloadConfigurationAdapter_GetBandwidthThreasholdInKBs(System.IntPtr self);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_SetIdleTimeoutInSeconds")]
		static private extern void DownloadConfigurationAdapter_SetIdleTimeoutInSeconds(System.IntPtr self, ulong i_timeout);
		[System.Runtime.InteropServices.DllImport("nativeengine.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "DownloadConfigurationAdapter_GetIdleTimeoutInSeconds")]
		static private extern ulong DownloadConfigurationAdapter_GetIdleTimeoutInSeconds(System.IntPtr self);
		#endregion

		/// <summary>
		/// The TimeSpan is cut to whole seconds before native construction:
		/// TimeSpan.FromSeconds(90.7) becomes 90.
		/// </summary>
		public DownloadConfiguration(ulong i_maxRangeSizeInBytes, bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, System.TimeSpan i_idleTimeOut) : this(i_maxRangeSizeInBytes, i_isBandwidthMeasurementActive, i_bandwidthThresholdInKBs, (ulong)i_idleTimeOut.TotalSeconds) {}
		/// <summary>
		/// Setting truncates to whole seconds and reading rebuilds a TimeSpan from that count, so a
		/// value of 2.9 s reads back as 2 s.
		/// </summary>
		public System.TimeSpan IdleTimeout { set { SetIdleTimeoutInSeconds((ulong)value.TotalSeconds); } get { return System.TimeSpan.FromSeconds(GetIdleTimeoutInSeconds()); } }

        [DoNotSerialize]
        System.IntPtr INativeReference.Self { get { return self; }}
		

		/// <summary>
		/// Raised only on explicit disposal, before the native object is destructed.
		/// </summary>
		protected event System.Action Disposing;
		
		/// <summary>
		/// Adopts an existing native pointer without constructing one; the wrapper still destructs
		/// it when disposed or finalized.
		/// </summary>
		internal DownloadConfiguration(System.IntPtr _self)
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
        /// Zeroing the pointer after the destruct keeps a second call from destructing twice and
        /// makes later property access throw.
        /// </summary>
        private void CloseHandle()
        {
            if(self != System.IntPtr.Zero)
            {
                DownloadConfigurationAdapter_Destruct(self);
                self = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Finalization is suppressed after explicit disposal so the native destruct is not
        /// attempted again.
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

        /// <summary>
        /// Runs at most once; Disposing subscribers are notified only on the explicit path, but the
        /// native handle is closed on both paths.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if(!disposed)
            {
	            if(disposing)
	            {
					Disposing?.Invoke();
 	            }
              	CloseHandle();
 	            disposed = true;
            }
        }

        /// <summary>
        /// Fallback for objects never disposed; closes the native handle without raising Disposing.
        /// </summary>
        ~DownloadConfiguration() {
            Dispose2(false);
        }
        
		/// <summary>
		/// Virtual so a derived class can build a different native object; because the base
		/// constructor calls it, an override runs before the derived constructor body.
		/// </summary>
		internal virtual void ConstructNative()
        {
           InitSelf(DownloadConfigurationAdapter_Construct_());
        }

		
		//PUBLIC SELF INHERITED CONSTRUCTOR
		public DownloadConfiguration()
        {
            // Calls the argument-less native constructor, leaving the initial values to native
            // code.
            ConstructNative()
;        }
		
		//PUBLIC SELF VARIABLE CONSTRUCTOR
		internal virtual void ConstructNative(ulong i_maxRangeSizeInBytes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, ulong i_idleTimeOut)
        {
           // Stores the pointer returned by the four-argument native constructor.
           InitSelf(DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64(i_maxRangeSizeInBytes, i_isBandwidthMeasurementActive, i_bandwidthThresholdInKBs, i_idleTimeOut));
        }

		
		//PUBLIC SELF VARIABLE CONSTRUCTOR
		protected DownloadConfiguration(ulong i_maxRangeSizeInBytes, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool i_isBandwidthMeasurementActive, double i_bandwidthThresholdInKBs, ulong i_idleTimeOut)
        {
            // Also reached from the public TimeSpan constructor after it converts the timeout to
            // seconds.
            ConstructNative(i_maxRangeSizeInBytes, i_isBandwidthMeasurementActive, i_bandwidthThresholdInKBs, i_idleTimeOut);
        }

		
		//SETTERS/GETTERS CPP CLASS MEMBERS

        protected void SetIdleTimeoutInSeconds(ulong i_timeout)
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        	// Receives whole seconds, either from the IdleTimeout setter or from a derived class.
        	DownloadConfigurationAdapter_SetIdleTimeoutInSeconds(((INativeReference)this).Self, i_timeout);		}

        /// <summary>
        /// Returns the stored whole seconds; IdleTimeout turns them back into a TimeSpan.
        /// </summary>
        protected ulong GetIdleTimeoutInSeconds()
        {
            if(((INativeReference)this).Self == System.IntPtr.Zero)
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			ulong ret = (ulong)0;
			ret = DownloadConfigurationAdapter_GetIdleTimeoutInSeconds(((INativeReference)this).Self);
			return ret;
        }
		
		
        /// <summary>
        /// Each get and set is a separate native call after the zero-handle check; after disposal
        /// both throw NullReferenceException.
        /// </summary>
        public ulong MaxRangeSizeInBytes { set { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); DownloadConfigurationAdapter_SetMaxRangeSizeInBytes(((INativeReference)this).Self, value); } get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); return DownloadConfigurationAdapter_GetMaxRangeSizeInBytes(((INativeReference)this).Self); } }
        /// <summary>
        /// Marshalled as a one-byte bool in both directions.
        /// </summary>
        public bool IsBandwidthMeasurementActive { set { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive(((INativeReference)this).Self, value); } get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); return DownloadConfigurationAdapter_GetIsBandwidthMeasurementActive(((INativeReference)this).Self); } }
        /// <summary>
        /// The threshold travels as a double with no range check on the managed side; the property
        /// name follows the spelling of the native export.
        /// </summary>
        public double BandwidthThreasholdInKBs { set { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs(((INativeReference)this).Self, value); } get  { if(((INativeReference)this).Self == System.IntPtr.Zero) throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!"); return DownloadConfigurationAdapter_GetBandwidthThreasholdInKBs(((INativeReference)this).Self); } }
	}
}
