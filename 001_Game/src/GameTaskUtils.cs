/*
 * Chains GameTask objects through their Finished events. A sequence starts each non-null task when
 * the previous one finishes, and the parallel and single-task helpers call an Action once their
 * task finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class GameTaskUtils
    {
        public static void RunInSequence(IEnumerable<GameTask> tasks)
        {
            MakeSequence(tasks);
            tasks.FirstOrDefault(t => t != null)?.Run();
        }

        public static void MakeSequence(IEnumerable<GameTask> tasks)
        {
            var taskList = tasks.Where(t => t != null);
            var enumerator = taskList.GetEnumerator();
            if(enumerator.MoveNext())
            {
                GameTask curTask = enumerator.Current;

                while(enumerator.MoveNext())
                {
                    GameTask nextTask = enumerator.Current;
                    // nextTask is declared inside the loop, so each handler captures its own task;
                    // the last task gets no handler, so the chain ends there.
                    curTask.Finished += (sender, e) => nextTask.Run();
                    curTask = nextTask;
                }
            }
        }

        public static void RunInParallel(IEnumerable<GameTask> tasks, Action onFinish)
        {
            var multiTasks = new ParallelGameTask(tasks);
            multiTasks.Finished += (sender, e) => onFinish();

            multiTasks.Run();
        }

        public static GameTask Run(GameTask task, Action onFinish)
        {
            task.Finished += (sender, e) => onFinish();
            task.Run();

            return task;
        }
    }
}
