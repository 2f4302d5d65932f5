using System;

namespace Game.Components.Online
{
    /// <summary>
    /// cumulativeInvokes counts how many intervals elapsed since the last fire and defaults to 1. A
    /// CumulativeInterval timer that missed three periods reports 3 in one call, so listeners
    /// should apply their effect that many times.
    /// </summary>
    public delegate void TimerCompletedEventHandler ( IRefreshTimer timer, int cumulativeInvokes = 1 );

    /// <summary>
    /// Contract for a countdown to EndTime. Completion is signalled through TimerCompletedEvent,
    /// and what happens afterwards depends on TimerType.
    /// </summary>
    public interface IRefreshTimer
    {
        event TimerCompletedEventHandler TimerCompletedEvent;

        /// <summary>
        /// The point of time at which this timer will expire.
        /// </summary>
        DateTime EndTime { get; }

         /// <summary>
        /// The name of this timer by which is identified for its removal or completion. It could also be a key.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The parameter that defines how this timer is used in the game and what its final purpose is.
        /// </summary>
        TimerType TimerType { get; }

        /// <summary>
        /// The time zone in which this timer times.
        /// </summary>
        TimerTimeZone TimeZone { get; }

        /// <summary>
        /// Whether the timer has been correctly initialized to use its methods or not. This parameter can dictate if
        /// may be in the process of being initialized or if it will never be initialized correctly.
        /// </summary>
        bool Initialized { get; }

        /// <summary>
        /// Whether this timer refreshes itself automatically.
        /// </summary>
        bool AutoRefresh { get; }


        /// <summary>
        /// Sets a new end time for this timer.
        /// </summary>
        /// <param name="newEndTime">The new end time to override the one on this timer.</param>
        void SetNewEndTime ( DateTime newEndTime );

        /// <summary>
        /// Sets a new total time for this timer by adding the total seconds to the end time.
        /// </summary>
        /// <param name="timeInSecondsFromNow">The new time in seconds to override (creating a new end time).</param>
        void SetNewEndTime ( int timeInSecondsFromNow );

        /// <summary>
        /// Adds a time interval to the end time of this timer.
        /// If the interval is zero take the value of this timer 
        /// </summary>
        void AddTimeInterval ( int intervalSeconds = 0 );

        /// <summary>
        /// Calculates and returns the current remaining time for this timer.
        /// </summary>
        TimeSpan GetTimeRemaining ();

        /// <summary>
        /// Returns the time left until this timer expires in string format.
        /// </summary>
        /// <returns>A string containing the time span until its end.</returns>
        string GetTimeRemainingString ( bool includeLetters = false );

        /// <summary>
        /// Check if the timer is still valid, this usually means it has initialised and has been set.
        /// In the case of refresh timers it usually includes a check to see if it is still a valid timestamp.
        /// </summary>
        /// <returns>True if the timer is valid.</returns>
        bool IsValid ();

        /// <summary>
        /// Checks to see if the timer has expired and must stop.
        /// </summary>
        /// <returns>True if it has been completed, otherwise false.</returns>
        bool IsComplete ();

        /// <summary>
        /// Fires the local timer complete event which calls any timer event listeners. This is a public 
        /// method as some timers will go over their time interval to reset themselves before completing 
        /// and so should call event listeners on their own.
        /// </summary>
        void TriggerCompleteEvent ();
    }
}
