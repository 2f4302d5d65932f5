namespace Game
{
    public class TimeCheckerManager
    {
        ////// Instance for singleton
        public static TimeCheckerManager Instance { get; } = new TimeCheckerManager();

        ////// Update all time checkers
        public void Update(System.DateTime currentTime)
        {
            // Pending timers are merged before the loop, so a timer started during this update is
            // not updated until the next one.
            ProcessAddTimeCheckers();

            for (int i = 0; i < mTimeCheckers.Count; ++i)
            {
                // Firstly, remove all useless entry that was requested for removal
                if (mTimeCheckers[i].WantsRemoval)
                {
                    // The index is decremented so the element shifted into slot i is not skipped.
                    mTimeCheckers.RemoveAt(i--);
                    continue;
                }

                // Update the time checker
                mTimeCheckers[i].Timer.Update(currentTime);
            }
        }

        ////// Called from TimeChecker to save the time checker into its brain
        ////// This will be processed when this manager is updated
        public void AddTimeChecker(TimeChecker timer)
        {
            Data data = new Data
            {
                Timer = timer
            };
            // A timer is never added directly to the main list, because Start can run from inside
            // the update loop.
            mTimeCheckersToBeAdded.Add(data);
        }

        ////// Process all new time checkers and move them into its main registry
        ////// This function must be called when the main manager registry won't be changed by anything
        private void ProcessAddTimeCheckers()
        {
            // Make sure all pending time checkers are moved into the main registry
            mTimeCheckers.AddRange(mTimeCheckersToBeAdded);
            mTimeCheckersToBeAdded.Clear();
        }

        ////// Remove timer checker from its registry
        public void RemoveTimeChecker(TimeChecker timer)
        {
            // Find the timer checker that matches
            int index = mTimeCheckers.FindIndex(0, mTimeCheckers.Count,
                data => data.Timer == timer);

            if (index >= 0 && index < mTimeCheckers.Count)
            {
                // Only the first match is flagged; a timer added twice leaves its other entry
                // running.
                mTimeCheckers[index].WantsRemoval = true;
            }

            // A timer still waiting to be merged is flagged too, so it is dropped on the next update
            int pendingIndex = mTimeCheckersToBeAdded.FindIndex(data => data.Timer == timer && !data.WantsRemoval);
            if (pendingIndex >= 0)
            {
                mTimeCheckersToBeAdded[pendingIndex].WantsRemoval = true;
            }
        }

        ////// Member class for time checker
        private class Data
        {
            public TimeChecker Timer = null;
            public bool WantsRemoval = false;
        }
        ////// Currently running time checkers
        private System.Collections.Generic.List<Data> mTimeCheckers = new System.Collections.Generic.List<Data>();
        ////// Time checkers that need to be added in the next update loop
        private System.Collections.Generic.List<Data> mTimeCheckersToBeAdded = new System.Collections.Generic.List<Data>();
    }
} //namespace Game
