using System;

namespace Game
{
	/// <summary>
	/// Utility class used by EventCampaignData.
	/// Saves and calls TimeChecker objects to easily determine
	/// whether or not an event is active or has ended.
	/// </summary>
    public class EventTimerInfo
    {
        public TimeChecker StartTimer { get; private set; } = null;
        public TimeChecker EndTimer { get; private set; } = null;

        public void SetStartTime(string campaignId, DateTime startTime)
        {
            // The start timer runs until startTime passes, so a stopped timer means the event has
            // started.
            StartTimer = new TimeChecker(null);
            StartTimer.SetEndPoint(startTime);
            StartTimer.Start();
        }

        public void SetEndTime(string campaignId, DateTime endTime)
        {
            EndTimer = new TimeChecker(null);
            EndTimer.SetEndPoint(endTime);
            EndTimer.Start();
        }

		/// <summary>
		/// Returns the time checkers' state.
		/// </summary>
        public bool EventActive { 
            // Active means the start point has passed and the end point has not.
            get { return (EventStarted && !EventEnded);  }
        }

		/// <summary>
		/// Returns the time checkers' state.
		/// </summary>
        public bool EventStarted { 
            // With no start timer set, this is false, so the event never reads as started.
            get { return (StartTimer?.IsRunning() == false); }
        }
		/// <summary>
		/// Returns the time checkers' state.
		/// </summary>
        public bool EventEnded { 
            // With no end timer set, this is false, so a started event stays active.
            get { return (EndTimer?.IsRunning() == false); }
        }
    }
}
