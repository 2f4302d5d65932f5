/*
 * Chains the tasks with GameTaskUtils.MakeSequence, runs the first non-null task, and finishes
 * when the last non-null task finishes. With no non-null tasks, it finishes at once.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;


namespace Game
{
    public class SequentialGameTask : GameTask
    {
        IEnumerable<GameTask> mTasks;

        public SequentialGameTask(IEnumerable<GameTask> tasks)
        {
            mTasks = tasks;
        }

        protected override void OnRun()
        {
            GameTaskUtils.MakeSequence(mTasks);

            var firstTask = mTasks.FirstOrDefault(t => t != null);
            var lastTask = mTasks.LastOrDefault(t => t != null);

            if (firstTask != null)
            {
                // The handler is attached before the chain starts, so a chain that completes
                // synchronously still ends this task.
                lastTask.Finished += (object sender, GameTaskEventArgs e) => Finish();

                firstTask.Run();
            }
            else
            {
                Finish();
            }
        }
    }
}
