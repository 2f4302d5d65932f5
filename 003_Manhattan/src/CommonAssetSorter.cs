using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	/// <summary>
	/// Supplies the native ordering of assets through a static comparison; the instance part only
	/// manages its own handle.
	/// </summary>
	public class CommonAssetSorter : IDisposable, INativeReference
	{

		#region TOCAssetSorter

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CommonAssetSorterAdapter_TOCAssetSorter(System.IntPtr i_first, System.IntPtr i_second);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// Sort Assets in Table of Contents order.
		/// </summary>
		/// <param name="i_first">
		/// First asset in pair.
		/// </param>
		/// <param name="i_second">
		/// Second asset in pair.
		/// </param>
		/// <returns>True if \p i_first comes first in Table of Contents order.</returns>
		public static bool TOCAssetSorter(Manhattan.Asset i_first,
				Manhattan.Asset i_second)
		{
			// This returns a less-than style bool rather than a signed comparison, so it has to be
			// adapted before being used as a Comparison delegate.
			bool returnCsValue = false;
			// Both assets must not be null; their handles are read without a check.
			returnCsValue = CommonAssetSorterAdapter_TOCAssetSorter(i_first.GetCPlusPlusInstance(),
					i_second.GetCPlusPlusInstance());
			return returnCsValue;
		}
		//-------------------------------------^

		#endregion

		#region Destruct

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CommonAssetSorterAdapter_Destruct(System.IntPtr self);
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

		internal CommonAssetSorter(IntPtr _self)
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
			// Skips the native destructor when the handle is already zero.
			if (self != IntPtr.Zero)
				CommonAssetSorterAdapter_Destruct(self);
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
			// Makes repeated Dispose or finalization harmless.
			if (!disposed)
			{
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
		~CommonAssetSorter()
		{
			// Do release the unmanaged C++ memory. The managed objects are
			// taken care of by the GC, if the client did not call Dispose().
			Dispose2(false);
		}

		//-------------------------------------^

		#endregion

	}
}
