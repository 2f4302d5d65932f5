using Ixtarex.Engine;
using System;
using System.Linq;

namespace Game.Components.Online
{
    /// <summary>
    /// Timer that resets at fixed times of day listed for its id in the database, using UTC or
    /// local days to match the time zone.
    /// </summary>
    class RegularRefreshTimer : BaseRefreshTimer
    {
        /// <summary>
        /// Public constructor for creating a refresh timer.
        /// </summary>
        /// <param name="id">The GameDatabase id to correspond to.</param>
        /// <param name="autoRefresh">Whether or not this timer will automatically expire and keep rotating.</param>
        /// <param name="timeZone">The timezone to base this timer's domain on.</param>
        public RegularRefreshTimer(string id, bool autoRefresh = true, TimerTimeZone timeZone = TimerTimeZone.Global) : base(id, autoRefresh, TimerType.Regular, timeZone)
        {
            // Refresh already ran in the base constructor. This second call repeats it after the
            // subclass has been constructed.
            Refresh();
        }

        /// <summary>
        /// Abstract method that determines whether this refresh timer is valid or not based upon its configuration.
        /// </summary>
        /// <returns>The result of whether this refresh timer is capable of running or not.</returns>
        public override bool IsValid() => GameDatabase.Instance?.RegularRefreshTimes.ContainsKey(mId) ?? false;

        /// <summary>
        /// Overridden method to get the data refresh numbers for Regular timer types - i.e. how many collections to give back once an app boots up if the player was gone for a while.
        /// </summary>
        protected override int GetNumberOfInvokes()
        {
            return 1;
        }

        /// <summary>
        /// Overridden method that resets this refresh timer.
        /// </summary>
        protected override bool Refresh()
        {
            if (IsValid() && mAutoRefresh)
            {
                var currentTimeStamp = ServerTimeManager.GetInstance();
                var currentTime = mTimeZone == TimerTimeZone.Global ? ServerTimeManager.GetInstance().GetCurrentTime() : ServerTimeManager.GetInstance().GetCurrentLocalTime();
                var timeKind = mTimeZone == TimerTimeZone.Global ? DateTimeKind.Utc : DateTimeKind.Local;

                TimeSpan resetTime;
                DateTime resetTimeStamp;

                try
                {
                    // The times must be listed in ascending order, because this takes the first
                    // reset later than now today. When none is left, First throws and the catch
                    // moves to tomorrow's first time.
                    resetTime = GameDatabase.Instance.RegularRefreshTimes[mId].First(t => TimeUtils.GetStartOfToday(timeKind).Add(t) > currentTime);
                    
                    resetTimeStamp = TimeUtils.GetStartOfToday(timeKind).Add(resetTime);
                }
                catch (Exception)
                {
                    // This also throws when the list for the id is empty, and that exception
                    // escapes Refresh.
                    resetTime = GameDatabase.Instance.RegularRefreshTimes[mId].First();
                    resetTimeStamp = TimeUtils.GetStartOfTomorrow(timeKind).Add(resetTime);
                }

                mEndTime = resetTimeStamp;
                return true;
            }
            
            return false;
        }
    }
}
