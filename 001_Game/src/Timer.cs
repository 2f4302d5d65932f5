/*
 * A pausable elapsed-time timer that publishes through OnTimeChanged. DefaultTimer reads the
 * server clock on each Update. When it is not paused and the clock has moved since the last
 * report, it raises an event with the time since StartTime. Pausing records the pause start, and
 * unpausing shifts StartTime forward by the paused span so that time is not counted. Init or Reset
 * sets all four times to one start point.
 */
using System;

namespace Game
{
    public abstract class BaseTimer
    {
        public event Action<TimeChangeEvent> OnTimeChanged;
        private bool mIsPaused = false;
        public bool IsPaused
        {
            get { return this.mIsPaused; }
            set
            {
                // Only a real change calls OnPauseStateSet, so setting the same value twice cannot
                // shift StartTime twice.
                if (this.mIsPaused != value)
                {
                    this.mIsPaused = value;
                    OnPauseStateSet();
                }
            }
        }

        public abstract void Init(TimerData timerData);
        public abstract void Reset();
        public abstract void Update(float deltaTime);

        protected abstract void OnPauseStateSet();
        protected void OnTimeChange(TimeChangeEvent evt)
        {
            this.OnTimeChanged?.Invoke(evt);
        }
    }

    public class TimeChangeEvent
    {
        public TimeSpan TotalElapsedTime { get; private set; }

        public TimeChangeEvent(TimeSpan totalElapsedTime)
        {
            this.TotalElapsedTime = totalElapsedTime;
        }
    }

    public sealed class DefaultTimer : BaseTimer
    {
        DateTime StartTime { get; set; } = new DateTime();
        DateTime CurrentTime { get; set; } = new DateTime();
        DateTime LastUpdateTime { get; set; } = new DateTime();
        DateTime StartPauseTime { get; set; } = new DateTime();

        public override void Init(TimerData timerData)
        {
            this.Reset(timerData.StartTime);
        }

        public override void Reset()
        {
            this.Reset(ServerTimeManager.GetInstance().GetCurrentTime());
        }

        public override void Update(float deltaTime)
        {
            // CurrentTime advances even while paused, so that unpausing can measure the pause
            // length against it.
            this.CurrentTime = ServerTimeManager.GetInstance().GetCurrentTime();

            if (!this.IsPaused)
            {
                this.UpdateTimer();
            }
        }

        protected override void OnPauseStateSet()
        {
            if (!this.IsPaused)
            {
                // The pause span runs up to the last Update, not the live clock. For example,
                // paused at CurrentTime 10:00:00 and last updated at 10:00:30, unpausing moves
                // StartTime 30 seconds later.
                this.StartTime += this.GetElapsedPauseTime();
            }
            else
            {
                this.StartPauseTime = this.CurrentTime;
            }
        }

        private void Reset(DateTime startTime)
        {
            this.StartTime = startTime;
            this.LastUpdateTime = this.StartTime;
            this.CurrentTime = this.StartTime;
            this.StartPauseTime = this.StartTime;
        }

        private void UpdateTimer()
        {
            // An event fires only when the clock is strictly later than the last report, so
            // repeated Updates at the same time stay silent.
            if ((this.CurrentTime - this.LastUpdateTime).TotalSeconds > 0)
            {
                this.LastUpdateTime = this.CurrentTime;
                this.OnTimeChange(new TimeChangeEvent(this.CurrentTime - this.StartTime));
            }
        }

        private TimeSpan GetElapsedPauseTime()
        {
            // A negative span would move StartTime backwards, so it is asserted against before
            // use.
            Common.LogUtils.Assert(this.CurrentTime >= this.StartPauseTime, $"Invalid current ({this.CurrentTime}) and pause ({this.StartPauseTime}) times.");
            return this.CurrentTime - this.StartPauseTime;
        }

        /// <summary>
        /// Moves StartTime and LastUpdateTime back by deltaTime, so elapsed time grows by that
        /// amount immediately. For example, one hour makes the next event report one extra hour.
        /// UpdateTimer then fires when the timer is not exactly at its last report.
        /// </summary>
        public void DebugAdvanceTimer(TimeSpan deltaTime)
        {
            this.StartTime -= deltaTime;
            this.LastUpdateTime -= deltaTime;
            this.UpdateTimer();
        }
    }
}
