namespace Game
{
	/// <summary>
	/// Tracking variable for Gender selection
	/// </summary>
	public enum TRACKING_USER_GENDER
	{
		/// <summary>
		/// Values are fixed analytics codes and are not in member order.
		/// </summary>
		TRACKING_USER_GENDER_MALE = 212301,
		TRACKING_USER_GENDER_FEMALE = 212302,
        TRACKING_USER_GENDER_OTHER = 327974,
        TRACKING_USER_GENDER_NOT_SHARED = 214607
	}
}
