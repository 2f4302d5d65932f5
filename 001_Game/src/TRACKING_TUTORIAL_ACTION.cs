namespace Game
{
	/// <summary>
	/// Tracking variable for the Tutorial
	/// </summary>
	public enum TRACKING_TUTORIAL_ACTION
	{
		/// <summary>
		/// Values are fixed analytics codes and must not be renumbered.
		/// </summary>
		TRACKING_TUTORIAL_ACTION_TUTORIAL_STARTED = 52244,
		TRACKING_TUTORIAL_ACTION_TUTORIAL_COMPLETED = 52245,
		TRACKING_TUTORIAL_ACTION_TUTORIAL_INTERRUPTED = 52246
	}
}
