namespace Game
{
    /// <summary>
    /// Tracking variable for where the player was asked to refresh the energy.
    /// </summary>
    public enum TRACKING_REFRESH_LOCATION
    {
        /// <summary>
        /// Values are fixed analytics codes, and each one names where the refresh was offered.
        /// </summary>
        TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY = 355233,
        TRACKING_REFRESH_LOCATION_FREEMIUM_BAR = 355234
    }
}
