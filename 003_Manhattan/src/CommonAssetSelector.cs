using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	/// <summary>
	/// Static filters for asset selection; each filter passes the asset handle to native code, and
	/// a null asset throws before that call.
	/// </summary>
	public class CommonAssetSelector : IDisposable, INativeReference
	{

		#region IsActive

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CommonAssetSelectorAdapter_IsActive(System.IntPtr i_asset);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// Checks if Asset:m_isActive is true.
		/// </summary>
		/// <param name="i_asset">
		/// Instance returned from SelectAssets in InstallerCallback.
		/// </param>
		public static bool IsActive(Manhattan.Asset i_asset)
		{
			bool returnCsValue = false;
			// The asset must not be null; its handle is read with no check.
			returnCsValue = CommonAssetSelectorAdapter_IsActive(i_asset.GetCPlusPlusInstance());
			return returnCsValue;
		}
		//-------------------------------------^

		#endregion

		#region IsMandatory

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CommonAssetSelectorAdapter_IsMandatory(System.IntPtr i_asset);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// Checks if Asset:m_isMandatory is true.
		/// </summary>
		/// <param name="i_asset">
		/// Instance returned from SelectAssets in InstallerCallback.
		/// </param>
		public static bool IsMandatory(Manhattan.Asset i_asset)
		{
			bool returnCsValue = false;
			// Evaluated by native code on each call; nothing is cached.
			returnCsValue = CommonAssetSelectorAdapter_IsMandatory(i_asset.GetCPlusPlusInstance());
			return returnCsValue;
		}
		//-------------------------------------^

		#endregion

		#region IsIndexed

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CommonAssetSelectorAdapter_IsIndexed(System.IntPtr i_asset);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// Checks if Asset:m_isIndexed is true.
		/// </summary>
		/// <param name="i_asset">
		/// Instance returned from SelectAssets in InstallerCallback.
		/// </param>
		public static bool IsIndexed(Manhattan.Asset i_asset)
		{
			bool returnCsValue = false;
			// Same contract as IsActive: a non-null asset is required.
			returnCsValue = CommonAssetSelectorAdapter_IsIndexed(i_asset.GetCPlusPlusInstance());
			return returnCsValue;
		}
		//-------------------------------------^

		#endregion

		#region IsOnDemand

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CommonAssetSelectorAdapter_IsOnDemand(System.IntPtr i_asset);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// Checks if Asset:m_isOnDemand is true.
		/// </summary>
		/// <param name="i_asset">
		/// Instance returned from SelectAssets in InstallerCallback.
		/// </param>
		public static bool IsOnDemand(Manhattan.Asset i_asset)
		{
			bool returnCsValue = false;
			// Same contract as IsActive: a non-null asset is required.
			returnCsValue = CommonAssetSelectorAdapter_IsOnDemand(i_asset.GetCPlusPlusInstance());
			return returnCsValue;
		}
		//-------------------------------------^

		#endregion

		#region All

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CommonAssetSelectorAdapter_All(System.IntPtr i_asset);
		//----------------------------^


		//C# methods
		//v-------------------------------------
		/// <summary>
		/// Always returns true.
		/// </summary>
		/// <returns>true.</returns>
		public static bool All(Manhattan.Asset i_asset)
		{
			bool returnCsValue = false;
			// The result still comes from the native call, so this method needs a valid asset like
			// the other filters.
			returnCsValue = CommonAssetSelectorAdapter_All(i_asset.GetCPlusPlusInstance());
			return returnCsValue;
		}
		//-------------------------------------^

		#endregion

		#region Destruct

		//C functions
		//v----------------------------
		[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void CommonAssetSelectorAdapter_Destruct(System.IntPtr self);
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

		/// <summary>
		/// Instances come only from inside this assembly, and the handle passed in becomes owned by
		/// this object.
		/// </summary>
		internal CommonAssetSelector(IntPtr _self)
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
			// A zero handle is never sent to the native destructor.
			if (self != IntPtr.Zero)
				CommonAssetSelectorAdapter_Destruct(self);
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
			// Protects against destroying the native object twice.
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
		~CommonAssetSelector()
		{
			// Do release the unmanaged C++ memory. The managed objects are
			// taken care of by the GC, if the client did not call Dispose().
			Dispose2(false);
		}

		//-------------------------------------^

		#endregion

	}
}
