using System.Linq;

namespace Game
{
    ////// Time stamps to be designated for a scheduler
    internal class TimeSchedulerDesignated : ITimeScheduler
    {
        public TimeSchedulerDesignated(System.Collections.Generic.List<System.TimeSpan> designatedTimes)
        {
            // The caller's list is sorted in place and kept, so it is shared with the database.
            DesignatedTimes = designatedTimes;

            // sort the designated times
            DesignatedTimes.Sort();
        }

        public TimeSchedulerDesignated(System.Collections.Generic.List<System.TimeSpan> designatedTimes, System.TimeSpan timeZoneOffset)
        : this(designatedTimes)
        {
            TimeZoneOffset = timeZoneOffset;
        }

        ////// Must be sorted
        public System.Collections.Generic.List<System.TimeSpan> DesignatedTimes { get; private set; }

        ////// Offset from game server "UTC" time which is used as designated times
        ////// Usually this follows the player's timezone offset from UTC
        public System.TimeSpan TimeZoneOffset { get; set; }

        // Overrides
        public override System.DateTime GetNextFiringTime(System.DateTime atTime, Context context)
        {
            Common.LogUtils.Assert(DesignatedTimes.Count > 0, "Should have at least one designated time! Otherwise this TimeScheduler doesn't make sense");

            // Apply timezone offset to the given argument (atTime)
            System.DateTime localTimeScheduler = atTime + TimeZoneOffset;

            // The designated times are offsets from local midnight of the shifted time.
            System.DateTime referenceDate = localTimeScheduler.Date;

            foreach (var time in DesignatedTimes)
            {
                System.DateTime designated = referenceDate + time;
                // The comparison is strict, so a query exactly at a designated time gives the next
                // one, which keeps rescheduling moving forward.
                if (designated > localTimeScheduler)
                {
                    // Found 
                    return designated - TimeZoneOffset;
                }
            }

            // After all checks but all times are passed
            if (DesignatedTimes.Count > 0)
            {
                // get the first time the next day
                return (referenceDate + System.TimeSpan.FromDays(1)
                    + DesignatedTimes.First()) - TimeZoneOffset;
            }
            else
            {
                // return default date if no designated time was set
                return new System.DateTime();
            }
        }

        public override long CalculateFiringCountBetweenTimes(System.DateTime start, System.DateTime end)
        {
            // Whole days are counted in bulk: 2.5 days with two times per day adds 4, and the
            // remaining half day is stepped through below.
            long cycleCount = (long)(end - start).TotalDays;
            long firingCount = cycleCount * DesignatedTimes.Count;

            start = start + System.TimeSpan.FromDays(cycleCount);

            // Loop until we're up to speed compared to end time
            while ((start = GetNextFiringTime(start)) <= end)
            {
                ++firingCount;
            }

            return firingCount;
        }
    }
} //namespace Game
