using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	/// <summary>
	/// Wraps a native update context by handle; every member except disposal throws once the handle
	/// is zero, so the object cannot be used after Dispose or finalization.
	/// </summary>
	public class SwitchedToUpdateContext : IDisposable, INativeReference
	{

		#region Destruct

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void SwitchedToUpdateContextAdapter_Destruct(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		[DoNotSerialize]
		IntPtr self = new IntPtr();
		[DoNotSerialize]
		IntPtr INativeReference.Self
		{
			// Returns the raw handle, which is zero after disposal; callers check this before
			// every native call.
			get { return self; }
		}

		bool disposed = false;

		protected event Action Disposing;

		/// <summary>
		/// The handle is taken as given and becomes owned by this object, which destroys it on
		/// dispose.
		/// </summary>
		internal SwitchedToUpdateContext(IntPtr _self)
		{
			InitSelf(_self);
		}

		internal void InitSelf(IntPtr _self)
		{
			self = _self;
		}

		internal IntPtr GetCPlusPlusInstance()
		{
			return self;
		}

		private void CloseHandle()
		{
			// A zero handle is never passed to the native destructor, so a wrapper built over a
			// null handle disposes without a native call.
			if (self != IntPtr.Zero)
				SwitchedToUpdateContextAdapter_Destruct(self);
			// Zeroing the handle makes later calls throw instead of reaching freed native memory.
			self = IntPtr.Zero;
		}

		void IDisposable.Dispose()
		{
			Dispose2(true);
			// The handle is already released here, so the finalizer would have nothing left to do.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Immediately release the unmanaged C++ memory.
		/// </summary>
		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}

		/// <summary>
		/// Called by both the client's Dispose method and the destructor. Hence, non-managed
		/// code must go in here!
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose2(bool disposing)
		{
			// Guards against a second Dispose, or Dispose followed by the finalizer, destroying
			// the native object twice.
			if (!disposed)
			{
				// Subscribers run only on explicit disposal, because during finalization other
				// managed objects may already be collected.
				if (disposing)
				{
					// Get rid of managed resources, call Dispose of member variables that implement
					// IDisposable and set to null.
					Disposing?.Invoke();
				}

				// The native handle is released on both paths, explicit or finalizer.
				CloseHandle();
				disposed = true;
			}
		}

		/// <summary>
		/// Release the unmanaged memory.
		/// </summary>
		~SwitchedToUpdateContext()
		{
			// Do release the unmanaged C++ memory. The managed objects are
			// taken care of by the GC, if the client did not call Dispose().
			Dispose2(false);
		}

		#endregion

		#region CleanUp

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void SwitchedToUpdateContextAdapter_CleanUp(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// This method is called by the installer after the SwitchedToUpdate-operation has finished,
		/// allowing you to finalize work doneDuringInstallPhase or clean up temporary changes.
		/// </summary>
		public void CleanUp()
		{
			// Each exposed call checks the handle first and fails with this exception rather than
			// passing a freed pointer to native code.
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			SwitchedToUpdateContextAdapter_CleanUp((this as INativeReference).Self);
		}
		//-------------------------------------^

		#endregion

		#region Version

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern uint SwitchedToUpdateContextAdapter_GetVersion(System.IntPtr self);
		//----------------------------^


		//C# properties
		//v----------------------------
		/// <summary>
		/// Gets the version number of the current update.
		/// <para>Available in all phases.</para>
		/// </summary>
		public uint Version
		{
			get
			{
				if ((this as INativeReference).Self == IntPtr.Zero)
				{
					throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				// The version number comes straight from the native engine each time and is not
				// cached.
				return SwitchedToUpdateContextAdapter_GetVersion((this as INativeReference).Self);
			}
		}
		//----------------------------^

		#endregion

		#region Previous Version

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern uint SwitchedToUpdateContextAdapter_GetPreviousVersion(System.IntPtr self);
		//----------------------------^


		//C# properties
		//v----------------------------
		/// <summary>
		/// Gets the version number of the previous update.
		/// <para>Available in all phases.</para>
		/// </summary>
		public uint PreviousVersion
		{
			get
			{
				if ((this as INativeReference).Self == IntPtr.Zero)
				{
					throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				// Read fresh from native code on every access, like Version.
				return SwitchedToUpdateContextAdapter_GetPreviousVersion((this as INativeReference).Self);
			}
		}
		//----------------------------^

		#endregion
	}
}
