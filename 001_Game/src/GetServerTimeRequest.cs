/*
 * Fetches the server's UTC time, correcting for half the round trip, and retries after waits until
 * it gets a usable answer or runs out of attempts. Start sends the first request. A failed attempt
 * starts a stopwatch, and Update, which must be polled, compares it with a retry limit before
 * sending again. OnFinished fires once, with the corrected time on success or with null after the
 * fifth failed attempt.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
    public class GetServerTimeRequest
    {
        private static readonly int MaxRetryCount = 5;
        private static readonly TimeSpan InitialRetryTime = TimeSpan.FromSeconds(15);
        private static readonly float RetryTimeFactor = 2;

        private static readonly TimeSpan MaxAllowedRequestPing = TimeSpan.FromMinutes(1); // never sync a time with a request that lasted more than 1 minute

        /// <summary>
        /// Makes Start a one-shot call; later calls return false without sending anything.
        /// </summary>
        private bool mIsStarted = false;
        private int mRetryCount = 0;
        private Stopwatch mStopWatch = new Stopwatch();

        public event EventHandler<EventArgs> OnFinished;

        public void Update()
        {
            // The stopwatch runs only while a retry is pending, so this does nothing during a
            // request or after the request has finished.
            if (mStopWatch.IsRunning && mStopWatch.ElapsedMilliseconds > GetCurrentRetryLimitMS())
            {
                // Stop without a reset keeps the accumulated elapsed time for the next limit
                // comparison.
                mStopWatch.Stop();
                StartInner();
            }
        }

        public bool Start()
        {
            if (mIsStarted)
                return false;

            mIsStarted = true;
            StartInner();
            return true;
        }

        private void StartInner()
        {
            DateTime beforeRequest = DateTime.UtcNow;
            async Task RequestTime()
            {
                bool success = false;
                DateTime resultTime = default;

                GetTimeResponse response = await TorNetServerManager.Instance.GetTime();
                DateTime? serverTimeResult = ParseDateTimeStr(response.TimeStr);
                if (serverTimeResult != null)
                {
                    // The round trip is measured from just before the request to after the
                    // response was parsed.
                    TimeSpan ping = DateTime.UtcNow - beforeRequest;
                    if (ping < MaxAllowedRequestPing)
                    {
                        // A server time T with a 400 ms round trip gives T + 200 ms.
                        resultTime = serverTimeResult.Value + new TimeSpan(ping.Ticks / 2);
                        success = true;
                    }
                }

                if (success)
                {
                    // inform success
                    OnFinished?.Invoke(this, new EventArgs(resultTime));
                    return;
                }
                else
                {
                    // Failures 1–4 schedule a retry and the fifth reports failure. The clamp keeps
                    // the count at 5 or below.
                    mRetryCount = Math.Min(mRetryCount + 1, MaxRetryCount);
                    if (mRetryCount < MaxRetryCount)
                    {
                        // failure. Schedule retry
                        mStopWatch.Start();
                    }
                    else
                    {
                        // no retries left. inform failure
                        OnFinished?.Invoke(this, new EventArgs(null));
                    }
                }
            }
            Ixtarex.Util.MoreAsync.FireAndForgetTask(RequestTime());
        }

        private DateTime? ParseDateTimeStr(string dateTime)
        {
            if (!string.IsNullOrEmpty(dateTime))
            {
                DateTime resultDateTime;
                // The format is 27 characters long. Shorter strings fail the exact parse and count
                // as a failed attempt.
                string format = "yyyy-MM-dd HH:mm:ss.fffffff";
                // parse only the first N characters needed for deserializing
                // - some precision might be lost (to the microsecond level) but is not relevant at the moment)
                string dateTimeToParse = new string(dateTime.Take(format.Length).ToArray());

                // AssumeUniversal with AdjustToUniversal makes the result's Kind Utc.
                if (DateTime.TryParseExact(dateTimeToParse, format, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal,
                    out resultDateTime))
                {
                    return resultDateTime;
                }
            }

            return null;
        }

        private long GetCurrentRetryLimitMS()
        {
            // The limit grows linearly: 30 000 ms × retry count, so 30 s, 60 s, 90 s and 120 s of
            // total stopwatch time.
            return (long)(InitialRetryTime.TotalMilliseconds * RetryTimeFactor * mRetryCount);
        }

        /// <summary>
        /// This class hides System.EventArgs inside GetServerTimeRequest. A null ServerDateTime
        /// means all attempts failed.
        /// </summary>
        public class EventArgs : System.EventArgs
        {
            public readonly DateTime? ServerDateTime;

            public EventArgs(DateTime? serverDateTime)
            {
                ServerDateTime = serverDateTime;
            }
        }
    }
}
