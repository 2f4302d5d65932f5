namespace Game
{
	/// <summary>
	/// Tracking variable for Permissions Enable/Disable
	/// </summary>
	public enum TRACKING_PERMISSION_STATUS
	{
		/// <summary>
		/// Values are fixed analytics codes and must not be renumbered.
		/// </summary>
		TRACKING_PERMISSION_STATUS_PERMISSION_ENABLED = 225247,
		TRACKING_PERMISSION_STATUS_PERMISSION_DISABLED = 225248
	}
}
