namespace lannelia {
	/// <summary>
	/// The result a platform purchase reports to the transaction callback. The purchase-limit errors run from
	/// UnableToPurchaseOfferAtThisTime to BlockedDueToPurchaseLimitExceeded, so a range check finds them.
	/// </summary>
	public enum IAPError {
		Success = 0,
		UnableToPurchaseOfferAtThisTime,
		BlockedDueToPurchaseLimitExceeded,
	}
}
