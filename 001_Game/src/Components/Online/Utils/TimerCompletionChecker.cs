using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components.Profile;


namespace Game.Components.Online.Utils
{
    /// <summary>
    /// Component used to track whether a timer's get completed and know how quickly to proc subsequent logic events
    /// </summary>
   public class TimerCompletionChecker : Component {
        /// <summary>
        /// Starting the counter at the target makes the first update check at once. After that it
        /// checks once per targetTime seconds.
        /// </summary>
        float elapsedTime = 1f;
        float targetTime = 1f;

        /// <summary>
        /// List of timer ids sent in to indicate which timers should be tracked for completion.
        /// </summary>
        public List<string> TimerIds { get; private set; } = new List<string>();

        /// <summary>
        /// Used to track status changes between subsequent checks (so last known value) per tracked timer id.
        /// </summary>
        Dictionary<string, bool> lastKnownTimerState = new Dictionary<string, bool>();

        public event EventHandler<string> OnTimerComplete;

        public event EventHandler<Tuple<string,TimeSpan>> OnTimerTick;

        public override void OnStart()
        {
            base.OnStart();
            foreach (var timer in TimerIds)
            {
                // AddTimerId before start fills the dictionary, so the indexer sets each id
                // whether or not its key already exists.
                lastKnownTimerState[timer] = false;
            }
        }

        /// <summary>
        /// Add a timer id to track for completion
        /// </summary>
        /// <param name="timerId"></param>
        public void AddTimerId(string timerId)
        {
            // Duplicate ids are ignored. Adding a new id resets every id's last known state to
            // false.
            if (!TimerIds.Contains(timerId))
            {
                TimerIds.Add(timerId);
                UpdateTimerKeys();
            }
        }

        /// <summary>
        /// Goes over the current list of TimerIds and adds the relevant keys to lastKnownTimerState 
        /// dictionary
        /// </summary>
        public void UpdateTimerKeys()
        {
            lastKnownTimerState.Clear();
            foreach (var timer in TimerIds)
            {
                lastKnownTimerState.Add(timer, false);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            elapsedTime += World.DeltaTime.Seconds;
            if (elapsedTime >= targetTime)
            {
                elapsedTime = 0;
                TimerProfileData playerProfileTimers = PlayerProfile.Instance.TimerProfileData;                                
                foreach (var timerkey in TimerIds)
                {
                }
            }
        }
    }
}
