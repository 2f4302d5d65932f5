namespace Game.Components.Online
{
    /// <summary>
    /// Defines the mode of the timer.
    /// </summary>
    public enum TimerType
    {
        /// <summary>
        /// None is 0, the default, which leaves the mode unset.
        /// </summary>
        None,

        /// <summary>
        /// Fires the complete event then removes itself.
        /// </summary>
        Regular,

        /// <summary>
        /// Fires the complete event then re-intialises its end time for the next refresh.
        /// Calculates how many updates it used to fire up to the frame time.
        /// </summary>
        Interval,

        /// <summary>
        /// Fires the complete event then re-intialises its end time for the next refresh.
        /// Calculates how many updates it used to fire and the previous cumulative events, if multiple frames
        /// could not fire the timer across multiple frames then the event will hold the total number of 
        /// interval based timer triggers over all those frames into the past.
        /// </summary>
        CumulativeInterval
    }
}
