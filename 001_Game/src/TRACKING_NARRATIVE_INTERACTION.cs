namespace Game
{
	/// <summary>
	/// Tracking variable for Narrative Sequences
	/// </summary>
	public enum TRACKING_NARRATIVE_INTERACTION
	{
        /// <summary>
        /// Values are fixed analytics codes and must not be renumbered.
        /// </summary>
        TRACKING_NARRATIVE_INTERACTION_READ = 355210,
        TRACKING_NARRATIVE_INTERACTION_SKIP = 355211
	}
}
