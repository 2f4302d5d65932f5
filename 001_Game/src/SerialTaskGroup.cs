/*
 * Runs its tasks one after another: each added task is chained after the current tail, starting
 * from the root task, and the group completes with the last link.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game
{
    public class SerialTaskGroup : TaskGroup
    {
        protected override void AddTaskImpl(Func<Task> task)
        {
            // Example: adding A then B chains root, then A, then B, so B starts only after A
            // finishes.
            mLastTask = CreateContinuation(TaskChainTail, task);
        }

        public override Task CreateCompletionTask()
        {
            return TaskChainTail;
        }

        private Task TaskChainTail => mLastTask ?? this.RootTask;

        public static SerialTaskGroup WhenAll(params TaskGroup[] groups)
        {
            return WhenAll<SerialTaskGroup>(groups);
        }

        public static SerialTaskGroup WhenAll(IEnumerable<TaskGroup> groups)
        {
            return WhenAll<SerialTaskGroup>(groups);
        }

        private Task mLastTask = null;
    }

}
