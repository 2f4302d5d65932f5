namespace Game
{
    /// <summary>
    /// Tracking variable for Raid Activity
    /// </summary>
    public enum TRACKING_RAID_ACTION
    {
        /// <summary>
        /// Values are fixed analytics codes and must not be renumbered.
        /// </summary>
        TRACKING_RAID_ACTION_JOINED = 355238,
        TRACKING_RAID_ACTION_STARTED = 355239
    }
}
