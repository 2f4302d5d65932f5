namespace Game
{
    ////// Interval between 2 time stamps
    internal class TimeSchedulerInterval : ITimeScheduler
    {
        public TimeSchedulerInterval(System.TimeSpan interval)
        {
            Interval = interval;
        }

        ////// Time between 2 sets of firing times
        public System.TimeSpan Interval { get; set; }

        // Overrides
        public override System.DateTime GetNextFiringTime(System.DateTime atTime, Context context)
        {
            // If we have time checker info (init active mode)
            if (context.TimeCheckerEndPoint.HasValue)
            {
                // Stays on the original end point grid: end point 10:00, 60 s interval, now
                // 10:02:30 gives 2 + 1 = 3, so the next firing is 10:03:00.
                long firingCount = CalculateFiringCountBetweenTimes(context.TimeCheckerEndPoint.Value, atTime) + 1;
                return context.TimeCheckerEndPoint.Value + System.TimeSpan.FromTicks(Interval.Ticks * firingCount);
            }
            else
            {
                // A simple interval case
                return atTime + Interval;
            }
        }

        public override long CalculateFiringCountBetweenTimes(System.DateTime start, System.DateTime end)
        {
            System.TimeSpan diff = end - start;

            // Integer division truncates, and a zero interval would throw DivideByZeroException.
            long executionCount = diff.Ticks / Interval.Ticks;

            return executionCount;
        }
    }
} //namespace Game
