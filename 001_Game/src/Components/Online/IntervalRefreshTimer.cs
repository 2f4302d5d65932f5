using Common;
using Ixtarex.Engine;
using System;

namespace Game.Components.Online
{
    /// <summary>
    /// Timer that repeats every fixed number of seconds. The database interval for the id takes
    /// priority over a custom interval.
    /// </summary>
    class IntervalRefreshTimer : BaseRefreshTimer
    {
        private int mRefreshIntervalSeconds = 0;

        /// <summary>
        /// Public constructor for creating a refresh timer.
        /// </summary>
        /// <param name="id">The GameDatabase id to correspond to.</param>
        /// <param name="autoRefresh">Whether or not this timer will automatically expire and keep rotating.</param>
        /// <param name="timerType">The type of timer this is; some timers will no longer be valid for all types.</param>
        /// <param name="timeZone">The timezone to base this timer's domain on.</param>
        public IntervalRefreshTimer(string id, bool autoRefresh = false, TimerType timerType = TimerType.Interval, TimerTimeZone timeZone = TimerTimeZone.Global) : base(id, autoRefresh, timerType, timeZone)
        { }

        /// <summary>
        /// Public method for setting this Interval refresh timer to a custom interval not present within the GameDatabase.
        /// </summary>
        /// <param name="intervalSeconds">How long in seconds to set this timer for.</param>
        public void SetCustomTimeInterval(int intervalSeconds)
        {
            // This does not move the current end time. It takes effect on the next Refresh, and
            // only when the database has no entry for this id.
            mRefreshIntervalSeconds = intervalSeconds;
        }

        /// <summary>
        /// Overridden abstract method used to determine whether or not the RefreshTimer can work with its current internal data.
        /// </summary>
        /// <returns>Whether or not this is a valid timer.</returns>
        public override bool IsValid() => (GameDatabase.Instance?.IntervalRefreshTimes.ContainsKey(mId) ?? false) || mRefreshIntervalSeconds > 0;

        /// <summary>
        /// Abstract method; used to determine the number of times this timer should be invoked, based upon how long the total interval of time has been unloaded.
        /// </summary>
        /// <returns>The number of complete cycles that has occurred for this refresh timer, since its last known server time checkpoint from the GameDatabase.</returns>
        protected override int GetNumberOfInvokes()
        {
            // Plain Interval timers always report one invoke. Catch-up counting applies only to
            // other timer types built on this class.
            if (mTimerType == TimerType.Interval)
                return 1;

            var currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();

            // Get the total time since last refresh the timer was opened.
            var totalTimeLapsed = Math.Abs((EndTime - currentTime).TotalSeconds);

            // One for right now
            var invokes = 1;

            if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey(mId))
            {
                // Get the multiple of the total interval time to use as getting how long the timer has been missed
                // However many times this interval has elapsed, reward that many times per interval since the last known time

                // Grab the database interval
                int dbInterval = GameDatabase.Instance.IntervalRefreshTimes[mId];

                // How many intervals this timer has lapsed for!
                invokes += (int)Math.Floor(totalTimeLapsed / dbInterval);
            }
            else if (mRefreshIntervalSeconds != 0)
            {
                invokes += (int)Math.Floor(totalTimeLapsed / mRefreshIntervalSeconds);
            }

            return invokes;
        }

        /// <summary>
        /// Overridden method that resets this refresh timer.
        /// </summary>
        protected override bool Refresh()
        {
            // Nothing is refreshed unless auto-refresh is on. Otherwise the end time stays where
            // it was.
            if (IsValid() && mAutoRefresh)
            {
                // Value is read without a check, so this throws when no current time is available.
                DateTime? currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();                

                if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey(mId))
                {
                    var refreshTime = GameDatabase.Instance.IntervalRefreshTimes[mId];
                    SetNewEndTime(currentTime.Value + TimeSpan.FromSeconds(refreshTime));
                }
                else if (mRefreshIntervalSeconds != 0)
                {
                    SetNewEndTime(currentTime.Value + TimeSpan.FromSeconds(mRefreshIntervalSeconds));
                }
                else
                {
                    LogUtils.Error("IntervalRefreshTimer could not refresh. Either the GameDatabase doesn't have an id for " + mId + " or interval was set to 0 " + mRefreshIntervalSeconds);
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
