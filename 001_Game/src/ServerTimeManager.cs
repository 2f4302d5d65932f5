/*
 * Keeps an estimate of server UTC time as the last synced server time plus a stopwatch's elapsed
 * time since then. Update, which ServerTimeManagerUpdater calls on each of its updates, starts a
 * GetServerTimeRequest when the time is not synced or a minute has passed. It does so only while
 * the server manager is running and no request is outstanding. A successful result replaces the
 * base time and restarts the stopwatch. IsSynced drops after two minutes without a successful
 * sync. Local conversions shift by the profile's stored time-zone offset.
 */
using System;
using System.Diagnostics;
using Ixtarex.Engine;
using LorsaRa;
using static LorsaRa.ClientServerInterface;

namespace Game
{
    public class ServerTimeManager : GameComponent
    {
        private static readonly TimeSpan SyncDelta = TimeSpan.FromMinutes(1); // request server time every minute
        private static readonly TimeSpan MaxSyncTime = SyncDelta + TimeSpan.FromMinutes(1); // max one minute has passed since last sync

        /// <summary>
        /// Stays default until Initialize or the first successful sync.
        /// </summary>
        private DateTime mLastServerTime;

        private Stopwatch mStopwatch = new Stopwatch();

        private GetServerTimeRequest mRequest;

        public static ServerTimeManager GetInstance() => GameApplication.Instance.GameDefinition.GetComponent<ServerTimeManager>();

        private TimeSpan ElapsedTimeSinceLastSync => mStopwatch.Elapsed;
        private TimeSpan TimeZoneOffset => PlayerProfile.Instance.TimerProfileData.TimeZoneOffset;

        public void Initialize(DateTime serverTime)
        {
            mLastServerTime = serverTime;
            // IsSynced is left false, so Update still requests a server time.
            mStopwatch.Restart();           
        }

        public bool IsInitialized => mLastServerTime != default(DateTime);        

        public bool IsSynced { get; private set; }

        public DateTime GetCurrentTime()
        {
            // Before any initialization, the stopwatch has not run, so this returns
            // default(DateTime).
            return mLastServerTime + ElapsedTimeSinceLastSync;
        }

        public DateTime GetCurrentLocalTime() => UtcToLocal(GetCurrentTime());

        public DateTime UtcToLocal(DateTime dateTime)
        {
            Common.LogUtils.Assert(dateTime.Kind != DateTimeKind.Local, "");
            // A 10:00 UTC time with a +2 h offset becomes 12:00 Local.
            DateTime localTime = dateTime + TimeZoneOffset;
            return DateTime.SpecifyKind(localTime, DateTimeKind.Local);
        }

        public DateTime LocalToUtc(DateTime dateTime)
        {
            Common.LogUtils.Assert(dateTime.Kind != DateTimeKind.Utc, "");
            DateTime utcTime = dateTime - TimeZoneOffset;
            return DateTime.SpecifyKind(utcTime, DateTimeKind.Utc);
        }

        public void Update()
        {
            // Lets a pending request's retry timer fire.
            mRequest?.Update();

            if (ElapsedTimeSinceLastSync > MaxSyncTime)
            {
                IsSynced = false;
            }

            bool shouldRequest = !IsSynced || (ElapsedTimeSinceLastSync > SyncDelta);
            // At most one request is outstanding at a time. Synced 70 s ago with the server
            // running and no request pending gives true.
            shouldRequest &= IsServerRunning() && mRequest == null;

            if (shouldRequest)
            {
                RequestServerTime();
            }
        }

        private bool RequestServerTime()
        {
            if (mRequest != null)
                return false;

            mRequest = new GetServerTimeRequest();
            mRequest.OnFinished += OnRequestFinished;
            mRequest.Start();

            return true;
        }

        private void OnRequestFinished(object sender, GetServerTimeRequest.EventArgs e)
        {
            // On failure (null), IsSynced and the base time stay as they were. Clearing mRequest
            // then lets the next Update start a new request.
            if (e.ServerDateTime != null)
            {
                mLastServerTime = e.ServerDateTime.Value;
                mStopwatch.Restart();

                IsSynced = true;
            }

            mRequest = null;
        }

        /// <summary>
        /// A missing TorNetServerManager instance counts as not running.
        /// </summary>
        private bool IsServerRunning() => TorNetServerManager.Instance?.CurrentState == State.Running;
    }
}
