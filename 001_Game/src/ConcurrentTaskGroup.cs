/*
 * Runs every added task in parallel once the group starts: each task is chained directly on the
 * root task, and completion waits for all of them together.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game
{
    public class ConcurrentTaskGroup : TaskGroup
    {
        public override Task CreateCompletionTask()
        {
            // Only tasks added before this call are included, because Task.WhenAll takes a
            // snapshot of the list.
            return Task.WhenAll(mTasks);
        }

        protected override void AddTaskImpl(Func<Task> task)
        {
            mTasks.Add(CreateContinuation(RootTask, task));
        }

        public static ConcurrentTaskGroup WhenAll(params TaskGroup[] groups)
        {
            return WhenAll<ConcurrentTaskGroup>(groups);
        }

        public static ConcurrentTaskGroup WhenAll(IEnumerable<TaskGroup> groups)
        {
            return WhenAll<ConcurrentTaskGroup>(groups);
        }

        private List<Task> mTasks = new List<Task>();
    }
}
