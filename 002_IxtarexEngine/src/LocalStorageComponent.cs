using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	#region Component
	 /// <summary>
	 /// 
	 ///  LocalStorageComponent
	 /// 
	 /// Sérialisation JSON :
	 ///
	 /// </summary>
	// __COMPONENT_PROXY_ENTER__
	[Ixtarex.Engine.Component("Online Platform/Business/Local Storage", true)]

	[KeepInHeadlessMode( false )]
	public class LocalStorageComponent : Component, Ixtarex.Aspects.IFastAccess
	{

		#region Constructor / Destructor

		/// <summary>
		/// Reads the saved file as soon as the component is created, so Get works before any engine
		/// event.
		/// </summary>
		public LocalStorageComponent()
		{
			Load();
		}

		#endregion

		#region Engine events

		/// <summary>
		/// Saving runs after the base stop logic. Save does nothing if the component is disabled.
		/// </summary>
		public override void OnStop()
		{
			base.OnStop();

			Save();
		}

		#endregion

		/// <summary>
		/// The file name to load when the component is constructed, and to save when the component is stopped
		/// </summary>
		public virtual string FileName => "MyLocalStorage";

		/// <summary>
		/// Set a data in the storage. The storage must be loaded
		/// </summary>
		/// <param name="key">The key (its a JSON key)</param>
		/// <param name="value">The value</param>
		public virtual void Set(string key, JToken value)
		{
			// Writes are dropped silently while there is no data; nothing is reported to the
			// caller.
			if (mData == null)
				return;

			// Adds the key if missing, otherwise replaces the existing value.
			mData[key] = value;
		}

		/// <summary>
		/// Get the value associated with the key provided.
		/// </summary>
		/// <typeparam name="T">The type of the value that is returned.</typeparam>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">This value is returned if the key is not found or if the data is empty.</param>
		/// <returns>The value retrieved</returns>
		public virtual T Get<T>(string key, T defaultValue = default(T))
		{
			// Returns the default both when no data is loaded and when the key is missing. A
			// present value that cannot convert to T throws.
			JProperty v = mData?.Property(key);
			if (v == null)
				return defaultValue;

			return v.Value.ToObject<T>();
		}

		/// <summary>
		/// Indicate if the key exists in the storage.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public virtual bool HasMember(string key)
		{
			// Compares names exactly and case-sensitively with a linear scan. With no data it
			// returns false.
			return mData == null ? false : mData.Properties().Any(p => p.Name == key);
		}

		/// <summary>
		/// Remove a key (and its value) from the storage, if exists.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public virtual bool Remove(string key)
		{
			return mData == null ? false : mData.Remove(key);
		}

		/// <summary>
		/// Load a storage from a file
		/// </summary>
		public virtual bool Load()
		{
			// A missing file starts an empty store and returns false, even though the store can
			// then be used.
			if (!SaveStream.Exists(FileName))
			{
				mData = new JObject();
				return false;
			}

			string strSave = SaveStream.ReadAllText(FileName);
			// An empty file leaves any earlier data in place. Malformed JSON throws from Parse.
			if (!String.IsNullOrEmpty(strSave))
			{
				mData = JObject.Parse(strSave);
			}
			else if (mData == null)
			{
				mData = new JObject();
			}

			return (mData != null);
		}

		/// <summary>
		/// Save a storage to a file
		/// </summary>
		public virtual bool Save()
		{
			// A disabled component never writes, which also covers the save done by OnStop.
			if (!Enabled)
				return false;

			if (mData == null)
				return false;

			using (var oOut = SaveStream.OpenWrite(FileName))
			{
				// Writes the whole JSON text, indented by the default formatting of ToString.
				oOut.Write(mData.ToString());

				return true;
			}
		}

		protected JObject mData = null;
		#region __SYSTEM_CODE_ONLY__
		#region Fast Access Integer Map 

		/// <summary>
		/// Same token scheme as the other components: tokens 1 and 2, and misses are passed up to
		/// Component.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = null;
		protected static int bcg( Ixtarex.Aspects.FastTokenKey fastTokenKey, int level )
		{
			if( __FastAccessMap == null )
			{
				lock(typeof(LocalStorageComponent))
				{
				if( __FastAccessMap == null )
				{
					__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(2)
					{
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalStorageComponent", "mData"), 1},
						{ new Ixtarex.Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.LocalStorageComponent", "FileName"), 2},
					};
				}
				}
			}

			int result;

			if( !__FastAccessMap.TryGetValue( fastTokenKey, out result ) )
			{
				return Component.aca( fastTokenKey, level + 1 );
			}

			result = result | ( level << 24 );

			return result;
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
			if( level != 0 )
			{
				base.__n93c51a8a61f0a7dde6eca4fe( token, level - 1, value );
				return;
			}

			switch( token )
			{
				// FileName is a computed property, so writing to it is ignored.
				case 2:
					break;
				case 1:
					this.mData = (Newtonsoft.Json.Linq.JObject)value;
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException( token);
			}
		}

		object Ixtarex.Aspects.IFastAccess.GetFastValue( int token, int level )
		{
			if( level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1( token, level - 1);
			}

			switch( token )
			{
				case 1:
					return this.mData;
				case 2:
					return this.FileName;
				default:
					throw new Ixtarex.Aspects.FastAccessException( token);
			}
		}

		#endregion
		#endregion
	} // end of LocalStorageComponent class
	// __COMPONENT_PROXY_EXIT__
	#endregion

	#region Static methods

	public static class LocalStorageExtensions
	{
		/// <summary>
		/// Return the local storage bound with the world provided.
		/// </summary>
		/// <param name="world"></param>
		/// <returns></returns>
		public static LocalStorageComponent GetLocalStorage(this World world)
		{
			// There is one storage per world, held as a global component; the result depends on
			// what GetGlobalComponent returns if none was added.
			return world.GetGlobalComponent<LocalStorageComponent>();
		}
	}

	#endregion

} // namespace Ixtarex.Engine
