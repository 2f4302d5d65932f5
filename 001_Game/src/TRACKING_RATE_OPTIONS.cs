namespace Game
{
	/// <summary>
	/// Tracking variable for Rate the Game popup
	/// </summary>
	public enum TRACKING_RATE_OPTIONS
	{
		/// <summary>
		/// Values are fixed analytics codes and must not be renumbered.
		/// </summary>
		TRACKING_RATE_OPTIONS_YES_REDIRECTED_TO_SHOP = 117640,
		TRACKING_RATE_OPTIONS_NO_POPUP_CLOSED = 117641,
		TRACKING_RATE_OPTIONS_LATER_ = 117642
	}
}
