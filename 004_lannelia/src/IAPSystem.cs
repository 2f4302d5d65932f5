/*
 * Wraps native in-app purchase calls: sizing and fetching item data, buying with or without a
 * payload, restoring purchases, and setting a fake data path. Each returns the native int or
 * nothing. Transaction results come back through a native callback. It reaches a static
 * trampoline, which turns its pointer argument into a GCHandle and invokes the managed
 * Action<string, int> behind it. Nested classes give the JSON shape of store items, which
 * Newtonsoft deserializes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using reactor;

namespace lannelia {
public class IAPSystem : OnlineSystem {
	/// <summary>
	/// del must come from GCHandle.ToIntPtr on an Action&lt;string, int&gt;. The caller allocates
	/// that handle and has to keep it allocated as long as native code may call back.
	/// </summary>
	public void RegisterTransactionCompletedCallback(IntPtr del) {
	    RegisterTransactionCompletedCallback(new CB_IAP_TransactionCompleted(TransactionCompletedCallback), del);
	}

	/// <summary>
	/// A static method, so native code can hold a plain function pointer with no instance. If the
	/// handle's target is not an Action&lt;string, int&gt;, the as-cast gives null and Invoke
	/// throws NullReferenceException.
	/// </summary>
	[MonoPInvokeCallback(typeof(CB_IAP_TransactionCompleted))]
	private static void TransactionCompletedCallback(string items, int result, IntPtr del) {
		            (GCHandle.FromIntPtr(del).Target as Action<string, int>).Invoke(items, result);
	}

	public int ComputeAndGetIAPDataSize() {
		int __ret = IAPSystem_ComputeAndGetIAPDataSize(((INativeReference)this).Self);
		return __ret;
	}

	/// <summary>
	/// size is passed exactly as given, so it is up to the caller to keep it within data.Capacity.
	/// </summary>
	public int GetIAPData([MarshalAs(UnmanagedType.LPStr)] StringBuilder data, uint size) {
		int __ret = IAPSystem_GetIAPData(((INativeReference)this).Self, data, size);
		return __ret;
	}

	public void SetIAPFakeDataPath(string sb) {
	    IAPSystem_SetIAPFakeDataPath(((INativeReference)this).Self, sb);
		return  ;
	}

	public int IAPBuy(string id) {
		int __ret = IAPSystem_IAPBuy(((INativeReference)this).Self, id);
		return __ret;
	}

	/// <summary>Buys the item, passing the payload that comes back with the transaction.</summary>
	public int IAPBuy(string id, string payload) {
		int __ret = IAPSystem_IAPBuyWithPayload(((INativeReference)this).Self, id, payload);
		return __ret;
	}

	public int RestorePurchases() {
		int __ret = IAPSystem_RestorePurchases(((INativeReference)this).Self);
		return __ret;
	}

	/// <summary>
	/// The static field keeps the delegate reachable while native code holds its function pointer;
	/// otherwise the GC could collect it. Each registration replaces the stored delegate.
	/// </summary>
	private void RegisterTransactionCompletedCallback(CB_IAP_TransactionCompleted cb, IntPtr del) {
		s_RegisterTransactionCompletedCallbackCB_IAP_TransactionCompleted_System_IntPtr_IAPSystem_CB_IAP_TransactionCompleted = cb;
	    IAPSystem_RegisterTransactionCompletedCallback(((INativeReference)this).Self, cb, del);
		return  ;
	}

	static IAPSystem() {
	}

	public IAPSystem(IntPtr _self) : base(_self) {
	}

	/// <summary>
	/// One slot shared by all IAPSystem instances.
	/// </summary>
	private static CB_IAP_TransactionCompleted s_RegisterTransactionCompletedCallbackCB_IAP_TransactionCompleted_System_IntPtr_IAPSystem_CB_IAP_TransactionCompleted;

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IAPSystem_ComputeAndGetIAPDataSize(IntPtr self);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IAPSystem_GetIAPData(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder data, uint size);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void IAPSystem_SetIAPFakeDataPath(IntPtr self, string sb);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IAPSystem_IAPBuy(IntPtr self, string id);
	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IAPSystem_IAPBuyWithPayload(IntPtr self, string id, string payload);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int IAPSystem_RestorePurchases(IntPtr self);

	[DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern void IAPSystem_RegisterTransactionCompletedCallback(IntPtr self, CB_IAP_TransactionCompleted cb, IntPtr del);

	/// <summary>
	/// The argument order must match the native callback: items JSON, result code, then the IntPtr
	/// that TransactionCompletedCallback resolves as a GCHandle.
	/// </summary>
	public delegate void CB_IAP_TransactionCompleted(string storeItemsJson, int transactionResult, IntPtr del);

	public delegate void TransactionCompletedHandler(object sender, TransactionCompletedArgs args);

	public class TransactionCompletedArgs : EventArgs {
		public TransactionCompletedArgs(string itemsStr, int res) {
			Items = itemsStr;
			// The cast does no validation, so a code with no named IAPError member still becomes
			// an IAPError value.
			Result = (IAPError)res;
		}

		public string Items;

		public IAPError Result;

		/// <summary>The platform's message for a failed purchase, and the id of the transaction (neither is given by the native callback).</summary>
		public string ErrorMsg;
		public string TransactionId;
	}

	[Serializable]
	public class ItemsData {
		public static ItemsData CreateFromJSON(string json) {
		    return JsonConvert.DeserializeObject<ItemsData>(json);
		}

		public Item[] items;

		public IAPPromotion promotion;
	}

	[Serializable]
	public class Item {
		/// <summary>
		/// Newtonsoft passes the JSON remaining value as an object, so a number or a numeric string
		/// both parse. remaining already holds -1 from its initializer. For example, 5 or "5" gives
		/// 5; null or absent leaves -1; "n/a" makes TryParse fail and write 0.
		/// </summary>
		[JsonConstructor]
		public Item(object remaining) {
		                if (remaining != null) {
		                    int.TryParse(remaining.ToString(), out this.remaining);
		                }
		}

		/// <summary>
		/// JsonIgnore keeps this field out of serialized output; its value comes from the
		/// constructor.
		/// </summary>
		[JsonIgnore]
		public int remaining = -1;

		public BillingMethod[] billing_methods;

		public string _id;

		public int cid;

		public string description;

		public string entry_id;

		public string group;

		public bool hidden;

		public string icon;

		public string item;

		public string locale;

		public string name;

		public int sku;

		public string tier;

		public int quantity;

		public int replaced_quantity;

		public string limit_rules_id;

		public BundleItem[] bundle;

		public string[] category;
	}

	[Serializable]
	public class BundleItem {
		public string item;

		public int replaced_quantity;

		public int quantity;
	}

	[Serializable]
	public class BillingMethod {
		public string content_id;

		public string currency;

		public string currency_symbol;

		public string display_price;

		public string replaced_display_price;

		public string name;

		public double price;

		public double replaced_price;

		public string type;
	}
}
}
