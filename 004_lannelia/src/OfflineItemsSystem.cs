/*
 * Reads the offline store data from a native object through two imports and describes that data as
 * typed classes. One call returns a size, and the other fills a caller-supplied StringBuilder of
 * up to size characters. OfflineItemsData.CreateFromJSON uses Newtonsoft.Json to turn JSON text
 * into nested item, price and bundle objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using reactor;
using Newtonsoft.Json;

namespace lannelia
{
	/// <summary>Offline store items system interface.</summary>
	public class OfflineItemsSystem : OnlineSystem
	{
    public OfflineItemsSystem(IntPtr _self) : base(_self)
    {
    }

    private IntPtr Self
    {
      get { return ((INativeReference)this).Self; }
    }

    public int ComputeAndGetOfflineStoreDataSize()
    {
			return OfflineItemsSystem_ComputeAndGetOfflineStoreDataSize(Self);
    }

	/// <summary>
	/// data is marshalled as an ANSI buffer sized from its capacity, so it needs room for size
	/// characters before the call.
	/// </summary>
	public int GetOfflineStoreData(
      [MarshalAs(UnmanagedType.LPStr)] StringBuilder data,
			uint size)
    {
			return OfflineItemsSystem_GetOfflineStoreData(Self, data, size);
    }

		[Serializable]
		public class OfflineItemsData
    {
      public static OfflineItemsData CreateFromJSON(string json)
      {
        // Fields are matched to JSON properties by name. Absent properties keep their default
        // values, and a JSON null gives a null result.
        return JsonConvert.DeserializeObject<OfflineItemsData>(json);
      }
          public OfflineItem[] items;
    }

		[Serializable]
		public class OfflineItem
    {
      public string name;
      public string[] categories;
      public OfflinePrice[] prices;
      public string _id;
      public int amount;
      public int replaced_amount;
      /// <summary>
      /// Holds the bundled items with their quantities, matched by name to the JSON "bundle" array.
      /// </summary>
      public OfflineBundleItem[] bundle;
      public bool hidden;
    }

		[Serializable]
		public class OfflinePrice
    {
      public string currency;
      public int price;
      public int replaced_price;
    }

		[Serializable]
		public class OfflineBundleItem
    {
      public string item;
      public int replaced_quantity;
      public int quantity;
    }

    ////////////////////////////////
		// Native methods imports
		////////////////////////////////
    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern int OfflineItemsSystem_ComputeAndGetOfflineStoreDataSize(/*lannelia::OfflineItemsSystem**/ System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern int OfflineItemsSystem_GetOfflineStoreData(/*lannelia::OfflineItemsSystem**/ System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder data, uint size);
  }

}
