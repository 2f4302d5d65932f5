/*
 * Queues tracking events that may not finish, mirrors the queue into a JSON temp file in the save
 * folder, and sends events through a tracking system fetched in Init. OnStart reloads a leftover
 * temp file into the empty queue and deletes it. Init then sends every queued payload and clears
 * the queue, so events left open by an earlier run still get sent. Init also pauses and resumes
 * the online system along with the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtarex.Util;
using Ixtarex.Engine;
using Common;

namespace Game
{
    [Component("Game/Tracking", false)]
    public class LegoTrackingManager : GameComponent
    {
        /// <summary>
        /// Holds the queue as an id-to-payload JSON object; an empty queue deletes the file instead
        /// of writing it.
        /// </summary>
        private readonly string kTempEventQueuePath = $"{GlfStream.SavePath}/eventTemp.json";

        private lannelia.TrackingSystem mTrackingSystem = null;

        private Dictionary<int, string> mEventQueue = new Dictionary<int, string>();

        public static LegoTrackingManager Instance
        {
            get
            {
                return GameApplication.Instance.World.GetActiveComponent<LegoTrackingManager>();
            }
        }

        public bool IsInit => mTrackingSystem != null;

        public override void OnStart()
        {
            // Loads only into an empty queue, then deletes the file so the same events are not
            // loaded twice.
            if (File.Exists(kTempEventQueuePath) && mEventQueue.Count == 0)
            {
                //Load interrupted events from the temp file.
                Dictionary<int, string> events = FileUtils.LoadJsonFromFile(kTempEventQueuePath).ToObject<Dictionary<int, string>>();
                events.ForEach(e => mEventQueue.Add(e.Key, e.Value));
                File.Delete(kTempEventQueuePath);
            }
        }

        protected override void OnDestroy()
        {
            OizysManager.Instance?.OnlineSystemManager?.Pause();
        }

        public void Init()
        {
            // The guard makes repeat calls do nothing, so events are not resent and the app
            // handlers are not added twice.
            if (mTrackingSystem == null)
            {
                mTrackingSystem = OizysManager.GetSystem<lannelia.TrackingSystem>();

                ResolveInterruptedEvents();

                GameApplication.Instance.AppResumed += OnAppResumed;
                GameApplication.Instance.AppMinimized += OnAppMinimized;
            }
        }

        private void OnAppMinimized()
        {
            OizysManager.Instance?.OnlineSystemManager?.Pause();
        }

        private void OnAppResumed()
        {
            OizysManager.Instance?.OnlineSystemManager?.Resume();
        }

        ///<summary>
        ///Determines if an event is queued.
        ///</summary>
        public bool IsEventQueued(int eventId)
        {
            return mEventQueue.ContainsKey(eventId);
        }

        ///<summary>
        ///Queues an event to be sent when it completes (or is cancelled).
        ///</summary>
        public async void QueueInteruptableEventAsync(TrackingEvent trackingEvent, int IdOverride = 0, bool writeToFile = true)
        {
            string eventData = await trackingEvent.Serialize();
            // An override of 5 gives key 5; an override of 0 or below, with event id 12, gives key
            // 12.
            int id = IdOverride > 0 ? IdOverride : trackingEvent.mEventId;
            
            // A repeated id keeps the first payload, but the file is still rewritten when
            // writeToFile is true.
            if (!mEventQueue.ContainsKey(id))
            {
                mEventQueue.Add(id, eventData);
            }
            if (writeToFile) await UpdateInteruptablesFileAsync();
        }

        ///<summary>
        ///Sends an event immediately.
        ///</summary>
        public async void CompleteInteruptableEventAsync(TrackingEvent trackingEvent, int IdOverride = 0)
        {
            int id = IdOverride > 0 ? IdOverride : trackingEvent.mEventId;

            if (mEventQueue.ContainsKey(id))
            {
                mEventQueue.Remove(id);
            }

            // Sends the event passed in, serialized again, not the payload stored when it was
            // queued.
            AddInstantEventAsync(trackingEvent);

            await UpdateInteruptablesFileAsync();
        }

        ///<summary>
        ///Sends an event immediately.
        ///</summary>
        public async void AddInstantEventAsync(TrackingEvent trackingEvent)
        {
            Common.LogUtils.Assert(mTrackingSystem != null, "Trying to send a tracking event while the TrackingSystem is null!");
            string eventData = await trackingEvent.Serialize();
            // With no system, the assert reports it and the null-conditional call sends nothing.
            mTrackingSystem?.AddGLOTEvent(eventData);
            LogUtils.Info("Sent an event!");
        }

        private async System.Threading.Tasks.Task<bool> UpdateInteruptablesFileAsync()
        {
            if (mEventQueue.Count == 0)
            {
                // File.Delete does not throw when the file is already absent.
                File.Delete(kTempEventQueuePath);
                return true;
            }

            FileUtils.WriteJsonInFile(kTempEventQueuePath, Newtonsoft.Json.Linq.JObject.FromObject(mEventQueue));
            return true;
        }

        private void ResolveInterruptedEvents()
        {
            foreach (string eventData in mEventQueue.Values)
            {
                mTrackingSystem.AddGLOTEvent(eventData);
            }
            mEventQueue.Clear();
        }
    }
}
