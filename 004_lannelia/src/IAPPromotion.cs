using System;

namespace lannelia {
	/// <summary>
	/// The promotion that comes with the online items list; its end date is the text the server sends.
	/// </summary>
	[Serializable]
	public class IAPPromotion {
		public string end_date;
	}
}
