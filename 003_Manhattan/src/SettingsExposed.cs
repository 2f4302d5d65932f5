/*
 * Gives managed code read and write access to a native settings object through the entry points
 * declared in SettingsAdapter. The public constructor creates the native object, while the
 * internal constructor adopts an existing pointer. Either way, self holds the handle until
 * CloseHandle destroys it and sets it to zero. Every accessor first checks self and throws
 * NullReferenceException once the handle is zero. It then forwards to the matching adapter call,
 * copying strings with Marshal.PtrToStringAnsi and wrapping configuration pointers in new managed
 * objects. Dispose and the finalizer both reach Dispose2, whose body runs at most once.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
	public partial class Settings : IDisposable, INativeReference
	{
		/// <summary>
		/// Set at the end of the first Dispose2, so any later call skips both the Disposing event
		/// and the destruct call.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// First and Last mark the range of values and share their numbers with None (0) and MNHTN
		/// (1). A loop from First to Last therefore visits 0 and 1 once each.
		/// </summary>
		public enum ManhattanPrefix
		{
			First = 0,
			None = 0,
			MNHTN = 1,
			Last = 1,
		}

		/// <summary>
		/// Explicit implementation, reachable only through an INativeReference reference. It
		/// returns the same handle as GetCPlusPlusInstance, which is zero after disposal.
		/// </summary>
		[DoNotSerialize]
		IntPtr INativeReference.Self
		{
			get
			{
				return self;
			}
		}

		/// <summary>
		/// Raised from Dispose2 only on explicit disposal and before the native object is
		/// destroyed, so handlers can still use this instance's accessors.
		/// </summary>
		protected event Action Disposing;

		/// <summary>
		/// Adopts a native pointer without calling SettingsAdapter_Construct_. The wrapper still
		/// passes that pointer to SettingsAdapter_Destruct on Dispose or finalization.
		/// </summary>
		internal Settings(IntPtr _self)
		{
			InitSelf(_self);
		}

		/// <summary>
		/// Stores the handle as given. A zero value makes every accessor throw.
		/// </summary>
		internal void InitSelf(IntPtr _self)
		{
			self = _self;
		}

		internal IntPtr GetCPlusPlusInstance()
		{
			return self;
		}


		/// <summary>
		/// The zero check and reset make a second call do nothing, and any accessor called
		/// afterwards sees IntPtr.Zero instead of a freed pointer.
		/// </summary>
		private void CloseHandle()
		{
			if(self != IntPtr.Zero)
			{
				SettingsAdapter_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		/// <summary>
		/// SuppressFinalize follows Dispose2 because the native object is already destroyed, and
		/// the finalizer would only reach a Dispose2 that does nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Forwards to the explicit interface method so both entry points share one implementation.
		/// </summary>
		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}

		/// <summary>
		/// disposing is true from Dispose and false from the finalizer. Only the true case raises
		/// Disposing, since during finalization the event's subscribers may already have been
		/// finalized. The native object is destroyed in both cases.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if(!this.disposed)
			{
				if(disposing)
				{
					// Copied to a local so that a handler removed between the null check and the
					// call cannot cause a null invocation.
					var handler = Disposing;

					if (handler != null)
						handler();
				}

				CloseHandle();

				this.disposed = true;
			}
		}

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization. It frees
        /// the native object without raising Disposing.
        /// </summary>
        ~Settings()
        {
			Dispose2(false);
        }

		/// <summary>
		/// Virtual so a derived class can create its own native object. Because the public
		/// constructor calls it, an override runs before the derived constructor's body.
		/// </summary>
		internal virtual void ConstructNative()
		{
			InitSelf(SettingsAdapter_Construct_());
		}

		public Settings()
		{
			ConstructNative();
		}



		/// <summary>
		/// Sends the whole array with its Length as the count. For {"a","b"}, the native side
		/// receives two pointers and size 2.
		/// </summary>
		public void SetDeviceIdentifiers(string[] i_deviceIdentifiers)
		{
			// Same guard as in every accessor: after Dispose, self is zero and the call throws
			// before reaching native code.
			if(self == IntPtr.Zero)
			{
				throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			SettingsAdapter_SetDeviceIdentifiers(
			self,
			i_deviceIdentifiers,
			i_deviceIdentifiers.Length);
		}

		/// <summary>
		/// The native call fills in a pointer to an array of char pointers and its length. With
		/// size 3, three IntPtr values are copied and each is converted to a string, after which
		/// the native array is released.
		/// </summary>
		public string[] GetDeviceIdentifiers()
		{
			if(self == IntPtr.Zero)
			{
				throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			int i_deviceIdentifiers_size = 0;
			IntPtr i_deviceIdentifiers_items;
			i_deviceIdentifiers_items = new IntPtr();
			SettingsAdapter_GetDeviceIdentifiers(
			self, ref i_deviceIdentifiers_items, ref i_deviceIdentifiers_size);
			// Copies the pointer array into managed memory before the strings are converted.
			IntPtr[] i_deviceIdentifiers_itemsToCopy = new IntPtr[i_deviceIdentifiers_size];

			Marshal.Copy(i_deviceIdentifiers_items, i_deviceIdentifiers_itemsToCopy, 0, i_deviceIdentifiers_size);
			string[] i_deviceIdentifiers = new string[i_deviceIdentifiers_size];


			// PtrToStringAnsi copies each string into managed memory, which is why the native
			// array can be released afterwards.
			for(int i = 0; i < i_deviceIdentifiers_size; ++i)
			{
				i_deviceIdentifiers[i] = Marshal.PtrToStringAnsi(i_deviceIdentifiers_itemsToCopy[i]);
			}
			// Freed only once every string has been read.
			SettingsAdapter_GetDeviceIdentifiers_DeleteMemory(
			i_deviceIdentifiers_items);
			return i_deviceIdentifiers;
		}

		/// <summary>
		/// Each read builds a new ThreadPoolConfiguration around the returned pointer, so two reads
		/// give two distinct managed objects even when the pointer is the same. A zero pointer
		/// yields null.
		/// </summary>
		public ThreadPoolConfiguration ThreadPoolConfiguration
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				IntPtr instance = SettingsAdapter_GetThreadPoolConfiguration(self);
				if(instance == IntPtr.Zero)
				{
					return null;
				}
				return new ThreadPoolConfiguration(instance);
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				// The value's native pointer is handed to native code, not the managed object.
				SettingsAdapter_SetThreadPoolConfiguration(self, value.GetCPlusPlusInstance());
			}
		}

		/// <summary>
		/// Follows the same pattern as ThreadPoolConfiguration: a zero pointer gives null, and
		/// otherwise each read gets a new wrapper.
		/// </summary>
		public DownloadConfiguration DownloadConfiguration
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				IntPtr instance = SettingsAdapter_GetDownloadConfiguration(self);
				if(instance == IntPtr.Zero)
				{
					return null;
				}
				return new DownloadConfiguration(instance);
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				SettingsAdapter_SetDownloadConfiguration(self, value.GetCPlusPlusInstance());
			}
		}

		/// <summary>
		/// Zero gives null; any other pointer is wrapped anew on each read.
		/// </summary>
		public DecompressionConfiguration DecompressionConfiguration
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				IntPtr instance = SettingsAdapter_GetDecompressionConfiguration(self);
				if(instance == IntPtr.Zero)
				{
					return null;
				}
				return new DecompressionConfiguration(instance);
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				SettingsAdapter_SetDecompressionConfiguration(self, value.GetCPlusPlusInstance());
			}
		}

		/// <summary>
		/// The native side returns the enum's underlying int, which is used as a ManhattanPrefix as
		/// is.
		/// </summary>
		public ManhattanPrefix Prefix
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return SettingsAdapter_GetPrefix(self);
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetPrefix(self, value);
			}
		}

		/// <summary>
		/// Each read copies the native text into a new managed string with PtrToStringAnsi, and a
		/// zero pointer gives null. The same holds for every string property below.
		/// </summary>
		public string InstallationFolder
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetInstallationFolder(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetInstallationFolder(self, value);
			}
		}

		public string TempFolder
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetTempFolder(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetTempFolder(self, value);
			}
		}

		public string Platform
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetPlatform(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetPlatform(self, value);
			}
		}

		public string GameVersion
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetGameVersion(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetGameVersion(self, value);
			}
		}

		public string Profile
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetProfile(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetProfile(self, value);
			}
		}

		public string QAUsersEnableFile
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetQAUsersEnableFile(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetQAUsersEnableFile(self, value);
			}
		}

		public string ClientId
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetClientId(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetClientId(self, value);
			}
		}

		public string PandoraUrl
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetPandoraUrl(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetPandoraUrl(self, value);
			}
		}

		public string IrisGetAssetAPIVersion
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetIrisGetAssetAPIVersion(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetIrisGetAssetAPIVersion(self, value);
			}
		}

		public string IrisGetAssetUrlAPIVersion
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return Marshal.PtrToStringAnsi(SettingsAdapter_GetIrisGetAssetUrlAPIVersion(self));
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetIrisGetAssetUrlAPIVersion(self, value);
			}
		}

		/// <summary>
		/// Crosses the boundary as a one-byte bool in both directions, following the U1 marshaling
		/// declared in SettingsAdapter.
		/// </summary>
		public bool IsFedOnCloud
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
				return SettingsAdapter_GetIsFedOnCloud(self);
			}
			set
			{
				if(self == IntPtr.Zero)
				{
					throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
				}
					SettingsAdapter_SetIsFedOnCloud(self, value);
			}
		}

   }
}
