using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	/// <summary>
	/// Wraps a native error context after a failed update switch; it has the same handle ownership
	/// and disposal rules as the success context.
	/// </summary>
	public class SwitchedToUpdateErrorContext : IDisposable, INativeReference
	{

		#region Destruct

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void SwitchedToUpdateErrorContextAdapter_Destruct(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		[DoNotSerialize]
		IntPtr self = new IntPtr();
		[DoNotSerialize]
		IntPtr INativeReference.Self
		{
			get { return self; }
		}

		bool disposed = false;

		protected event Action Disposing;

		internal SwitchedToUpdateErrorContext(IntPtr _self)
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
			// The native destructor is skipped for a zero handle, and the handle is then cleared
			// so a repeated call does nothing.
			if (self != IntPtr.Zero)
				SwitchedToUpdateErrorContextAdapter_Destruct(self);
			self = IntPtr.Zero;
		}

		void IDisposable.Dispose()
		{
			Dispose2(true);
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
			// The flag makes disposal idempotent, so the native destroy runs at most once.
			if (!disposed)
			{
				// Disposing handlers are raised only from Dispose, never from the finalizer
				// thread.
				if (disposing)
				{
					// Get rid of managed resources, call Dispose of member variables that implement
					// IDisposable and set to null.
					Disposing?.Invoke();
				}

				CloseHandle();
				disposed = true;
			}
		}

		/// <summary>
		/// Release the unmanaged memory.
		/// </summary>
		~SwitchedToUpdateErrorContext()
		{
			// Do release the unmanaged C++ memory. The managed objects are
			// taken care of by the GC, if the client did not call Dispose().
			Dispose2(false);
		}

		#endregion

		#region Retry

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern System.IntPtr SwitchedToUpdateErrorContextAdapter_Retry(System.IntPtr self);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// This method can be used to retry the failed State Change operation. Once the strategy has
		/// completed work manageable in synchronous time and tries to retry, state changing will be
		/// initiated from the manager. Should fail if the manager is locked for synchronous
		/// operations, or reportStatus/reportProgress has been reported from the strategy already.
		/// </summary>
		public Result Retry()
		{
			if ((this as INativeReference).Self == IntPtr.Zero)
			{
				throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			System.IntPtr returnCsValue;

			returnCsValue = default(System.IntPtr);
			returnCsValue = SwitchedToUpdateErrorContextAdapter_Retry((this as INativeReference).Self);

			// A zero handle from the native retry maps to null, so callers must handle a null
			// Result.
			if (returnCsValue == IntPtr.Zero)
			{
				return null;
			}
			else
			{
				// Each call wraps the returned handle in a new Result, and that object owns it.
				return new Result(returnCsValue);
			}
		}
		//-------------------------------------^

		#endregion

		#region Result

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern System.IntPtr SwitchedToUpdateErrorContextAdapter_GetResult(System.IntPtr self);
		//----------------------------^


		//C# properties
		//v----------------------------
		/// <summary>
		/// Gets the result of the past State Change operation.
		/// </summary>
		public Result Result
		{
			get
			{
				if ((this as INativeReference).Self == IntPtr.Zero)
				{
					throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				System.IntPtr returnCsValue = SwitchedToUpdateErrorContextAdapter_GetResult((this as INativeReference).Self);
				// No native result maps to null; a new wrapper is built on every read, so repeated
				// reads give different Result objects.
				if (returnCsValue == IntPtr.Zero)
				{
					return null;
				}
				else
				{
					return new Result(returnCsValue);
				}
			}
		}
		//----------------------------^

		#endregion

		#region Current Version

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern uint SwitchedToUpdateErrorContextAdapter_GetCurrentVersion(System.IntPtr self);
		//----------------------------^


		//C# properties
		//v----------------------------
		/// <summary>
		/// Gets the current version that was fetched from the server.
		/// </summary>
		public uint CurrentVersion
		{
			get
			{
				if ((this as INativeReference).Self == IntPtr.Zero)
				{
					throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				// Read from native code on every access.
				return SwitchedToUpdateErrorContextAdapter_GetCurrentVersion((this as INativeReference).Self);
			}
		}
		//----------------------------^

		#endregion
	}
}
