namespace Game
{
	/// <summary>
	/// Tracking variable for Match results
	/// </summary>
	public enum TRACKING_RESULT
	{
		/// <summary>
		/// Values are fixed analytics codes and are not contiguous, so never infer one from its
		/// neighbour.
		/// </summary>
		TRACKING_RESULT_WIN = 111513,
		TRACKING_RESULT_LOSE = 111514,
		TRACKING_RESULT_INTERRUPT = 111515,
		TRACKING_RESULT_ABANDONED = 341901,
		TRACKING_RESULT_DRAW = 341902
	}
}
