namespace Game.Components.Online
{
    /// <summary>
    /// None is 0, the default, which leaves the time zone unset.
    /// </summary>
    public enum TimerTimeZone
    {
        None,

        /// <summary>
        /// The timer expiration is relative to the local time for the client.
        /// </summary>
        Local,

        /// <summary>
        /// The timer expiration uses time relative to GMT/UTC for the client.
        /// </summary>
        Global
    }
}
