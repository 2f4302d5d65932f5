namespace Game
{
    /// <summary>
    /// Tracking variable for target server/system
    /// </summary>
    public enum TRACKING_TARGET_SERVER
    {
        /// <summary>
        /// Values are fixed analytics codes and must not be renumbered.
        /// </summary>
        TRACKING_TARGET_SERVER_JANUS = 360588,
        TRACKING_TARGET_SERVER_GAME_SERVER = 360589
    }
}
