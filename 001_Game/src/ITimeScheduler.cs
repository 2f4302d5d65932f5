namespace Game
{
    ////// Abstract class for a timer scheduler
    ////// Scheduler provides the accurate scheduling between 2 times
    ////// Implement this scheduler to tell us when we're supposed to get the next firing time from a target time point

    public abstract class ITimeScheduler
    {
        public class Context
        {
            /// <summary>
            /// Carries the checker's current end point so interval schedulers can stay aligned to
            /// it instead of to the query time.
            /// </summary>
            public System.DateTime? TimeCheckerEndPoint { get; set; }
        }

        ////// Get next closest scheduled time with the accurate schedule from a given base time
        ////// Use this version if context is not needed.
        public System.DateTime GetNextFiringTime(System.DateTime atTime)
        {
            // A fresh context has no end point, so interval schedulers simply add one interval to
            // atTime.
            var context = new Context();
            return GetNextFiringTime(atTime, context);
        }

        ////// Get next closest scheduled time with the accurate schedule from a given base time
        public abstract System.DateTime GetNextFiringTime(System.DateTime atTime, Context context);

        ////// Calculate number of firing time in between of 2 DateTimes
        public abstract long CalculateFiringCountBetweenTimes(System.DateTime start, System.DateTime end);
    }
} //namespace Game
