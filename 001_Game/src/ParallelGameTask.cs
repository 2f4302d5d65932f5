/*
 * Runs every task at once and finishes when all of them have finished; an empty list finishes at
 * once.
 */
using System.Collections.Generic;
using System.Linq;


namespace Game
{
    public class ParallelGameTask : GameTask
    {
        private List<GameTask> mTasks;

        public ParallelGameTask(IEnumerable<GameTask> tasks)
        {
            mTasks = tasks.ToList();
        }

        protected override void OnRun()
        {
            if (mTasks.Any())
            {
                // Handlers are attached before any task runs, so tasks that finish inside Run are
                // still counted.
                mTasks.ForEach(t => t.Finished += OnTaskFinished);

                // Runs a copy because OnTaskFinished removes items from mTasks, which may happen
                // while this loop is still running.
                var tasksCopy = mTasks.ToArray();
                tasksCopy.ForEach(t => t.Run());
            }
            else
            {
                Finish();
            }
        }

        private void OnTaskFinished(object sender, GameTaskEventArgs e)
        {
            var didRemove = mTasks.Remove(e.Task);

            if (!mTasks.Any()) Finish();
        }
    }
}
