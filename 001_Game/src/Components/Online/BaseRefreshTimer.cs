using Ixtarex.Engine;
using System;

namespace Game.Components.Online
{
    /// <summary>
    /// Shared base for countdown timers. The end time is measured in server (global) time or device
    /// local time, depending on the time zone.
    /// </summary>
    public abstract class BaseRefreshTimer : IRefreshTimer
    {

        /// <summary>
        /// Event triggered when the refresh timer has completed.
        /// </summary>
        public event TimerCompletedEventHandler TimerCompletedEvent;

        /// <summary>
        /// Protected member that keeps track of this timer's end time. Availability as an IRefreshTimer is gotten by the EndTime property.
        /// </summary>
        protected DateTime mEndTime;

        /// <summary>
        /// The id of this refresh entity; this is how the GameDatabase should reference what the refresh time is related to (avatar_monkie_attack, etc.).
        /// </summary>
        protected string mId;

        /// <summary>
        /// The world object reference used to get back to the engine's GameObject tree so that properties may be updated.
        /// </summary>
        protected World mWorld;

        /// <summary>
        /// The type of timer this refresh timer uses.
        /// </summary>
        protected TimerType mTimerType;

        /// <summary>
        /// Property keeping track if the refresh timer has been initialized with data.
        /// </summary>
        protected bool mInitialized;

        /// <summary>
        /// Property that tracks whether the refresh timer is automatically set to refresh again as it expires.
        /// </summary>
        protected bool mAutoRefresh;

        /// <summary>
        /// Property tracking the local or global time domain of the given timer.
        /// </summary>
        protected TimerTimeZone mTimeZone;

        /// <summary>
        /// Property availability of local end time for this timer.
        /// </summary>
        public DateTime EndTime { get { return mEndTime; } }

        /// <summary>
        /// Property availbiilty of this timer id.
        /// </summary>
        public string Id { get { return mId; } }

        /// <summary>
        /// Property availability of this timer's type.
        /// </summary>
        public TimerType TimerType { get { return mTimerType; } }

        /// <summary>
        /// Property availability of this timer's timezone.
        /// </summary>
        public TimerTimeZone TimeZone { get { return mTimeZone; } }

        /// <summary>
        /// Property that indicates whether the refresh timer has read from the GameDatabase based upon its ID.
        /// </summary>
        public bool Initialized { get { return mInitialized; } }

        /// <summary>
        /// Property that indicates whether or not this timer will auto-refresh and update itself once its time duration has been met.
        /// </summary>
        public bool AutoRefresh { get { return mAutoRefresh; } }

        /// <summary>
        /// Public parameterized constructor object for creating a refresh timer.
        /// </summary>
        /// <param name="id">The GameDatabase timer entry id that this timer will be associated with.</param>
        /// <param name="autoRefresh">Whether or not this refresh timer automatically sets another endtime once it has expired.</param>
        /// <param name="timerType">The type of timer this is; some timers may not be valid for all types.</param>
        /// <param name="timeZone">The timezone to base this timer's domain on - local or global.</param>
        public BaseRefreshTimer(string id, bool autoRefresh, TimerType timerType = TimerType.None, TimerTimeZone timeZone = TimerTimeZone.Global)
        {
            mWorld = GameApplication.Instance.World;
            // The end time starts at "now", so a timer whose Refresh does nothing reads as already
            // complete.
            mEndTime = timeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();
            mTimerType = timerType;
            mTimeZone = timeZone;
            mId = id;
            mAutoRefresh = autoRefresh;

            // This calls a virtual method from the base constructor, so it runs before the
            // subclass's field initialisers and constructor body. For example,
            // IntervalRefreshTimer's custom interval is still 0 at this point.
            Refresh();
        }

        /// <summary>
        /// Public method for setting a new custom endtime instead of using the GameDatabase entry for this refresh timer. Does not set DateTime refresh to GameDatabase value.
        /// </summary>
        /// <param name="newEndTime">The new end time to specify this timer has expired.</param>
        public void SetNewEndTime(DateTime newEndTime)
        {
            mEndTime = newEndTime;
        }

        /// <summary>
        /// Public method for setting a different endtime from now instead of the GameDatabase entry.
        /// </summary>
        /// <param name="timeInSecondsFromNow">Number of seconds from now to set the expiry time.</param>
        public void SetNewEndTime(int timeInSecondsFromNow)
        {
            DateTime? currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();
            // If no current time is available, GetValueOrDefault gives DateTime.MinValue. The end
            // time then becomes a point far in the past plus the given seconds.
            mEndTime = currentTime.GetValueOrDefault() + TimeSpan.FromSeconds(timeInSecondsFromNow);
        }

        /// <summary>
        /// Public method for adding more time to the refresh timer, effectively "pushing back" its expiry date.
        /// </summary>
        /// <param name="intervalSeconds">How many seconds to add far into the future.</param>
        public void AddTimeInterval(int intervalSeconds = -999)
        {
            TimeSpan timeToAdd;

            // -999 is a sentinel meaning "use the database interval for this id". An id with no
            // entry adds zero seconds.
            if (intervalSeconds == -999)
            {
                if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey(mId))
                {
                    timeToAdd = TimeSpan.FromSeconds(GameDatabase.Instance.IntervalRefreshTimes[mId]);
                }
                else
                {
                    timeToAdd = TimeSpan.FromSeconds(0);
                }
            }
            else
            {
                timeToAdd = TimeSpan.FromSeconds(intervalSeconds);
            }

            // The extension is added to the existing end time, not to now. An expired timer
            // extended by 60s may therefore still be expired.
            SetNewEndTime(mEndTime + timeToAdd);
        }

        /// <summary>
        /// Public method for getting the time remaining on the refresh timer.
        /// </summary>
        /// <returns>TimeSpan object of the remaining countdown time.</returns>
        public TimeSpan GetTimeRemaining()
        {
            DateTime? currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();
            
            if (currentTime.HasValue)
            {
                // The result is negative once the timer has expired. It is returned unclamped.
                TimeSpan difference = EndTime - currentTime.Value;
                return difference;
            }

            return TimeSpan.FromSeconds(0);
        }

        /// <summary>
        /// Public method for getting the time remaining in a string format.
        /// </summary>
        /// <returns>The remaining time on the timer in string format (with letters notating times).</returns>
        public string GetTimeRemainingString(bool includeLetters = false)
        {
            DateTime? currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();
            
            if (currentTime.HasValue)
            {
                TimeSpan difference = EndTime - currentTime.Value;

                if (includeLetters)
                {
                    // Picks the two largest units. For example, 1d 3h 20m shows "1d 3h", 45m 10s
                    // shows "45m 10s", and anything at or below zero shows "00:00".
                    if ((int)difference.TotalDays > 0)
                    {
                        return difference.ToString("%d") + "d " + difference.ToString("%h") + "h";
                    }
                    else if ((int)difference.TotalHours > 0)
                    {
                        return difference.ToString("%h") + "h " + difference.ToString("%m") + "m";
                    }
                    else if (difference.TotalSeconds > 0)
                    {
                        return difference.ToString("%m") + "m " + difference.ToString("%s") + "s";
                    }
                    else
                    {
                        return "00:00";
                    }
                }
                else
                {
                    if ((int)difference.TotalHours > 0)
                    {
                        // Hours are shown as total hours, so at 1 day 2 hours it
                        // reads "26:00".
                        return ((int)difference.TotalHours).ToString("00") + ":" + difference.ToString("mm");
                    }
                    else if (difference.TotalSeconds > 0)
                    {
                        return difference.ToString("mm\\:ss");
                    }
                    else
                    {
                        return "00:00";
                    }
                }
            }
            
            // This string is returned only when the server time manager gives no current time.
            return "Error";
        }

        /// <summary>
        /// Public method for determining if the refresh timer is complete.
        /// </summary>
        /// <returns>Boolean for whether or not this timer has completed.</returns>
        public bool IsComplete()
        {
            DateTime? currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();
            
            if (currentTime.HasValue)
            {
                // An end time equal to now counts as complete. If no current time is known, the
                // timer is never complete.
                if ((EndTime - currentTime.Value).TotalSeconds <= 0)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Method for triggering the refresh timer complete event.
        /// </summary>
        public void TriggerCompleteEvent()
        {
            // The invoke count is computed before Refresh moves the end time, because it depends
            // on how long has passed since the old end time.
            int invokes = GetNumberOfInvokes();

            TimerCompletedEvent?.Invoke(this, invokes);

            if (AutoRefresh)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Abstract method; used to get the number of calculated invokes to multiply the rewards by if the world was unloaded (app turned off) and comes back online.
        /// </summary>
        protected abstract int GetNumberOfInvokes();


        /// <summary>
        /// Abstract method; resets the timer to its next end time.
        /// </summary>
        /// <returns>Whether or not the refresh worked or not.</returns>
        protected abstract bool Refresh();

        /// <summary>
        /// Abstract method; should be used to determine if the timer is valid its internal requirements.
        /// </summary>
        /// <returns>Whether or not the timer is currently in a valid format.</returns>
        public abstract bool IsValid();
    }
}
