/*
 * A polled timer that does not advance on its own. Start records the world's current time, and
 * each later Update call compares that start plus Delay against the current time. Once the delay
 * has passed, Update invokes Callback. Update must therefore be called regularly after Start.
 */
using System;
using Ixtarex.Engine;

namespace UserInterface
{
    public class ManualTimer
    {
        #region Member Variables
        private float mStartDelta = 0;
        #endregion

        #region Public Properties
        public bool IsRunning { get; private set; }
        public bool Loops { get; set; } = false;
        public int Delay { get; set; }
        public Action Callback { get; set; }
        #endregion

        #region Constructor
        public ManualTimer(int delay)
        {
            Delay = delay;
        }

        public ManualTimer(int delay, Action callback)
        {
            Delay = delay;
            Callback = callback;
        }
        #endregion

        #region Public Methods
        public void Start()
        {
            // Uses the total elapsed milliseconds of TotalTime.
            mStartDelta = GameApplication.Instance.World.TotalTime.Milliseconds;
            IsRunning = true;
        }

        public void Update()
        {
            if (IsRunning)
            {
                float t = GameApplication.Instance.World.TotalTime.Milliseconds;
                // The timer fires on the first Update at or past the due time. For example, a
                // start of 1000 with Delay 250 fires once t is 1250 or more.
                if (mStartDelta + Delay <= t)
                {
                    Callback?.Invoke();
                    IsRunning = false;
                    // Looping restarts from this Update's time, not the due time, so late polls
                    // push later firings back.
                    if (Loops)
                        Start();
                }
            }
        }
        #endregion
    }
}
