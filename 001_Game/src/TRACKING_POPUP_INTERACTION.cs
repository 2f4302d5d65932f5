namespace Game
{
	/// <summary>
	/// Tracking variable for Popups
	/// </summary>
	public enum TRACKING_POPUP_INTERACTION
	{
        /// <summary>
        /// Values are fixed analytics codes and must not be renumbered.
        /// </summary>
        TRACKING_POPUP_INTERACTION_CONFIRM = 355212,
        TRACKING_POPUP_INTERACTION_SKIP = 355213
	}
}
