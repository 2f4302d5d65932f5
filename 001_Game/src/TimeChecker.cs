namespace Game
{
    public class TimeChecker
    {
    #region Events
        public class Context
        {
            public Game.TimeChecker Timer { get; set; }

            ////// Reschedule the timer based on its end point and TimeCheckerInfo
            public void Reschedule()
            {

                // The flag is read by OnTimerFinished after Elapsed returns; setting it later has
                // no effect.
                mShouldReschedule = true;
            }

            public bool ShouldReschedule()
            { 
                return mShouldReschedule;
            }

            private bool mShouldReschedule = false;
        }

        public class EndPointChangedEventArgs : System.EventArgs
        {
            public EndPointChangedEventArgs(System.DateTime? prev, System.DateTime? next)
            {
                PreviousEndPoint = prev;
                NextEndPoint = next;
            }
            public System.DateTime? PreviousEndPoint { get; private set; }
            public System.DateTime? NextEndPoint { get; private set; }
        }

        ////// It can be slow to change end points over and over again
        ////// This update is delayed regardless of the current endpoint
        public event System.EventHandler DelayedUpdate;

        ////// Event that triggers when the timer has finished and reached its end point
        public System.Action<Context, long> Elapsed;

        ////// Event that notifies when the timer has finished and reached its end point
        public event System.EventHandler<ElapsedEventArgs> ElapsedNotification;
        public class ElapsedEventArgs : System.EventArgs
        {
            public ElapsedEventArgs(long executionCount)
            {
                ExecutionCount = executionCount;
            }
            public long ExecutionCount { get; private set; }
        }

        ////// Event that triggers when the current endpoint has changed
        public event System.EventHandler<EndPointChangedEventArgs> EndPointChanged;
    #endregion

        public TimeChecker(ITimeScheduler timeScheduler)
        {
            TimeScheduler = timeScheduler;
        }

        ////// Set the end date time if you want to set it manually
        ////// It cannot be set if the timer is already running
        public void SetEndPoint(System.DateTime endPoint)
        {
            // Goes through the internal setter, so it asserts the timer is stopped and raises
            // EndPointChanged.
            SetEndPointInternal(endPoint);
        }

        ////// Get current end date time
        public System.DateTime? GetEndPoint()
        { 
            return mEndPoint; 
        }

        ////// Get remaining time  based on the input base time (always input UTC)
        public System.TimeSpan GetRemainingTime(System.DateTime currentTime)
        {
            // Remaining time is negative once the end point has passed, and zero when none is set.
            Common.LogUtils.Assert(currentTime.Kind == System.DateTimeKind.Utc, "All times must be in UTC");

            if (mEndPoint.HasValue)
            {
                return mEndPoint.Value - currentTime;
            }

            return System.TimeSpan.FromSeconds(0);
        }

        ////// Return true if the timer is running
        public bool IsRunning()
        { 
            return mIsRunning; 
        }

        ////// Start the timer if it's not running
        ////// If the endpoint is null, then just await for TimeSchecker to determine the endpoint
        public void Start()
        {
            Common.LogUtils.Assert(!IsRunning(), "Cannot start an already running timer");

            var currentTime = ServerTimeManager.GetInstance().GetCurrentTime();

            // If we don't have valid end point, need to compute it first
            if (!mEndPoint.HasValue)
            {
                ITimeScheduler.Context context = new ITimeScheduler.Context
                {
                    TimeCheckerEndPoint = mEndPoint
                };
                // The end point is computed only when none exists, so a restored end point
                // survives Start unchanged.
                SetEndPointInternal(TimeScheduler.GetNextFiringTime(currentTime, context));
            }

            mIsRunning = true;

            // Registration is deferred; the manager picks the timer up on its next Update.
            TimeCheckerManager.Instance.AddTimeChecker(this);

            // Check if the timer is already passed the current endpoint
            // If yes, then update immediately
            // If no, then just update the delayed update
            if (currentTime > mEndPoint.Value)
            {
                // An end point already in the past fires at once inside Start, so Elapsed may run
                // before Start returns.
                OnTimerFinished(currentTime);
            }
            else
            {
                UpdateDelayedUpdateEvent(currentTime, true);
            }
        }

        ////// Stop the timer
        public void Stop()
        {
            mIsRunning = false;

            // Removal is only flagged, also for a checker still queued for adding; the manager
            // drops it on its next update.
            TimeCheckerManager.Instance.RemoveTimeChecker(this);
        }

        ////// Clear the end point so it is computed again on the next start (this is not for unit test -- use SetEndpoint instead for unit testing)
        public void Reset()
        {
            Common.LogUtils.Assert(!IsRunning(), "Cannot reset a timer while it is running");

            // Clearing the end point raises EndPointChanged with null, which the profile handlers
            // save.
            SetEndPointInternal(null);
        }

        public void Update(System.DateTime currentTime)
        {
            // Delayed updates run even with no end point, at most once per DelayedUpdateInterval.
            UpdateDelayedUpdateEvent(currentTime);

            // Ignore all updates if endpoint is not defined yet
            if (!mEndPoint.HasValue)
            {
                return;
            }

            // Process only if current time has passed the timer's end point
            if (currentTime >= mEndPoint.Value)
            {
                OnTimerFinished(currentTime);
            }
        }

        ////// The TimeSpan between 2 Delayed Update calls
        public System.TimeSpan DelayedUpdateInterval { get; set; } = System.TimeSpan.FromMilliseconds(500);

        ////// Delayed update doesn't tell anything about end point or current time
        ////// It just meant to be triggered every once in a while
        private void UpdateDelayedUpdateEvent(System.DateTime currentTime, bool forceUpdate = false)
        {
            if (currentTime >= mDelayedUpdateEndPoint || forceUpdate)
            {
                DelayedUpdate?.Invoke(this, System.EventArgs.Empty);
                mDelayedUpdateEndPoint = currentTime + DelayedUpdateInterval;
            }
        }

        ////// When the time checker has finished
        private void OnTimerFinished(System.DateTime currentTime)
        {
            Common.LogUtils.Assert(mIsRunning, "TimeChecker should only complete the Timer when it's running");

            // Cleared before Elapsed so the handler and the rescheduling below can set end points
            // without tripping the running assert.
            mIsRunning = false;

            long executionCount = 1;
            if (TimeScheduler != null)
            {
                // Compute execution count (number of times the timer would've executed if not app not running before current time)
                executionCount = TimeScheduler.CalculateFiringCountBetweenTimes(mEndPoint.Value, currentTime) + 1;
            }

            // Check if the timer executed
            Context context = new Context()
            {
                Timer = this
            };

            // Trigger Elapsed function first to check whether the timer should be rescheduled
            Elapsed?.Invoke(context, executionCount);

            // Trigger elapsed notification as well
            ElapsedNotification?.Invoke(this, new ElapsedEventArgs(executionCount));

            if (context.ShouldReschedule())
            {
                Common.LogUtils.Assert(TimeScheduler != null, "Cannot reschedule without a time scheduler");

                // If reschedule needed, automatically update the time checker info and push back its time
                ITimeScheduler.Context nextContext = new ITimeScheduler.Context
                {
                    TimeCheckerEndPoint = mEndPoint
                };
                // The next firing is computed from now, so missed firings already counted in
                // executionCount are not replayed.
                SetEndPointInternal(TimeScheduler.GetNextFiringTime(currentTime, nextContext));

                // Return back running
                mIsRunning = true;
            }
            else
            {
                // Unregister the timer from the timer manager since it's done
                SetEndPointInternal(null);

                // Removal is deferred by a flag, so this is safe while the manager is looping over
                // its list.
                TimeCheckerManager.Instance.RemoveTimeChecker(this);
            }

            UpdateDelayedUpdateEvent(currentTime, true);
        }

        ////// Internal set end point
        private void SetEndPointInternal(System.DateTime? endPoint)
        {
            Common.LogUtils.Assert(!IsRunning(), "You cannot change the endpoint of a timer while it's running. Stop it first");

            var eventArgs = new EndPointChangedEventArgs(mEndPoint, endPoint);
            mEndPoint = endPoint;

            EndPointChanged?.Invoke(this, eventArgs);
        }

        public ITimeScheduler TimeScheduler { get; } = null; // Default null

        private System.DateTime? mEndPoint = null;
        private System.DateTime mDelayedUpdateEndPoint = new System.DateTime();
        private bool mIsRunning = false;
    }
} //namespace Game
