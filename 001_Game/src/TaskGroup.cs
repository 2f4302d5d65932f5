/*
 * Builds a graph of deferred work that starts only when ExecuteTasks is called. Every task is
 * chained behind the root task, a completion source that ExecuteTasks completes; subclasses decide
 * whether tasks chain to each other or all to the root. Child groups, forks and WhenAll joins are
 * recorded in mChildTaskGroups, so the total task count and the overall completion task include
 * them. Each finished task reports to a shared reporter, which the public ExecuteTasks turns into
 * completed-of-total progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public abstract class TaskGroup
    {
        /// <summary>
        /// Completing this releases every task chained on the root. ExecuteTasks may run only once
        /// per group, since a second SetResult throws.
        /// </summary>
        private TaskCompletionSource<object> mTaskCompletionSource = new TaskCompletionSource<object>();
        /// <summary>
        /// Groups started by this one through AddTask, CreateFork or WhenAll, used for counting
        /// tasks and building the overall completion task.
        /// </summary>
        private List<TaskGroup> mChildTaskGroups = new List<TaskGroup>();
        /// <summary>
        /// Set by ExecuteTasks and read again when nested or forked groups start, so one reporter
        /// sees every task.
        /// </summary>
        private IProgress<object> mProgressReporter = null;

        private int mTasksCompleted = 0; // Only used for progress tracking, not counting child task groups

        public int TaskCount { get; set; } = 0; // This is the number of tasks added via AddTask or AddTaskMainThread

        /// <summary>
        /// Adds a task to this group that runs after all previously-added tasks complete
        /// </summary>
        public void AddTask(Func<Task> taskFactory)
        {
            // The count rises when the task is added, not when it runs, so GetTotalTaskCount knows
            // the total before anything starts.
            ++TaskCount;

            AddTaskImpl(
                async () =>
                {
                    await taskFactory?.Invoke();
                    ++mTasksCompleted;
                    mProgressReporter?.Report(null);
                }
            );
        }

        /// <summary>
        /// Adds a task to this group that runs after all previously-added tasks complete
        /// </summary>
        public void AddTask(Action task)
        {
            ++TaskCount;

            AddTaskImpl(
                async () =>
                {
                    // The action runs on the thread pool rather than on the caller's context.
                    await Task.Run(task);
                    ++mTasksCompleted;
                    mProgressReporter?.Report(null);
                }
            );
        }

        /// <summary>
        /// The factory is posted to the synchronization context that is current when the wrapper
        /// runs. The outer await waits for the factory to be invoked and the inner await for the
        /// task it returned; a factory exception passes through the completion source.
        /// </summary>
        public void AddTaskMainThread(Func<Task> taskFactory)
        {
            ++TaskCount;

            AddTaskImpl(
                async () =>
                {
                    TaskCompletionSource<Task> tcs = new TaskCompletionSource<Task>();
                    
                    SynchronizationContext.Current.Post(
                        (state) =>
                        {
                            try
                            {
                                Task task = taskFactory?.Invoke();
                                tcs.SetResult(task);
                            }
                            catch (Exception e)
                            {
                                tcs.SetException(e);
                            }
                        }, null);

                    await await tcs.Task;
                    
                    ++mTasksCompleted;
                    mProgressReporter?.Report(null);
                }
            );
        }

        /// <summary>
        /// Same pattern for a plain action: the wrapper resumes once the posted action has run or
        /// thrown.
        /// </summary>
        public void AddTaskMainThread(Action task)
        {
            ++TaskCount;

            AddTaskImpl(
                async () =>
                {
                    TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

                    SynchronizationContext.Current.Post(
                        (state) =>
                        {
                            try
                            {
                                task?.Invoke();
                                tcs.SetResult(null);
                            }
                            catch (Exception e)
                            {
                                tcs.SetException(e);
                            }
                        }, null);

                    await tcs.Task;

                    ++mTasksCompleted;
                    mProgressReporter?.Report(null);
                }
            );
        }
        
        /// <summary>
        /// Starts the child group when this group reaches it, passing the reporter held then; the
        /// child's TaskCount is counted through mChildTaskGroups.
        /// </summary>
        public void AddTask(TaskGroup taskGroup)
        {
            AddTaskImpl(async () => await taskGroup.ExecuteTasks(mProgressReporter));
            mChildTaskGroups.Add(taskGroup);
        }

        /// <summary>
        /// The fork starts once this group's completion task finishes without adding a task here;
        /// it is tracked only as a child for counting and completion.
        /// </summary>
        public T CreateFork<T>() where T : TaskGroup, new()
        {
            T newGroup = new T();
            
            Task completionTask = CreateCompletionTask();
            CreateContinuation(completionTask, () => newGroup.ExecuteTasks(mProgressReporter));

            mChildTaskGroups.Add(newGroup);

            return newGroup;
        }

        public static T WhenAll<T>(params TaskGroup[] groups) where T : TaskGroup, new()
        {
            return WhenAll<T>((IEnumerable<TaskGroup>)groups);
        }

        /// <summary>
        /// Starts a new group after all given groups complete, using the first group's reporter as
        /// read at that time. The new group is registered as a child of every input, and an empty
        /// input throws at First.
        /// </summary>
        public static T WhenAll<T>(IEnumerable<TaskGroup> groups) where T : TaskGroup, new()
        {
            T newGroup = new T();

            Task[] groupTasks = new Task[groups.Count()];
            for (int i = 0; i < groupTasks.Length; ++i)
            {
                groupTasks[i] = groups.ElementAt(i).CreateCompletionTask();
            }

            Task allCompletionTask = Task.WhenAll(groupTasks);
            CreateContinuation(allCompletionTask, () => newGroup.ExecuteTasks(groups.First().mProgressReporter));

            foreach (TaskGroup group in groups)
            {
                group.mChildTaskGroups.Add(newGroup);
            }

            return newGroup;
        }

        protected abstract void AddTaskImpl(Func<Task> taskFactory);

        public abstract Task CreateCompletionTask();

        /// <summary>
        /// The factory is invoked only after the first task finishes, and a fault in the first task
        /// skips it.
        /// </summary>
        protected static async Task CreateContinuation(Task first, Func<Task> factoryForSecondTask)
        {
            await first;
            await factoryForSecondTask?.Invoke();
        }

        /// <summary>
        /// Adds each distinct descendant's count to this group's own. The set keeps a WhenAll child
        /// reached through several parents from being counted twice; for example, 2 tasks here plus
        /// a fork with 3 gives 5.
        /// </summary>
        public int GetTotalTaskCount()
        {
            HashSet<TaskGroup> allSubgroups = new HashSet<TaskGroup>();
            GetAllSubgroups(allSubgroups);

            int count = TaskCount;
            foreach (TaskGroup group in allSubgroups)
            {
                count += group.TaskCount;
            }

            return count;
        }

        /// <summary>
        /// Depth-first walk collecting every descendant; it assumes the child links contain no
        /// cycles.
        /// </summary>
        protected void GetAllSubgroups(HashSet<TaskGroup> allSubgroups)
        {
            for (int i = 0; i < mChildTaskGroups.Count; ++i)
            {
                allSubgroups.Add(mChildTaskGroups[i]);

                mChildTaskGroups[i].GetAllSubgroups(allSubgroups);
            }
        }

        /// <summary>
        /// Completes when this group and every descendant found at call time have completed.
        /// </summary>
        protected Task CreateGroupAndSubgroupsCompletionTask()
        {
            HashSet<TaskGroup> allSubgroups = new HashSet<TaskGroup>();
            GetAllSubgroups(allSubgroups);

            Task[] groupTasks = new Task[allSubgroups.Count + 1];
            int index = 0;
            foreach (TaskGroup group in allSubgroups)
            {
                groupTasks[index++] = group.CreateCompletionTask();
            }
            groupTasks[index++] = CreateCompletionTask();

            return Task.WhenAll(groupTasks);
        }

        /// <summary>
        /// Stores the reporter, releases the root so chained tasks begin, and returns the combined
        /// completion task.
        /// </summary>
        protected Task ExecuteTasks(IProgress<object> progress)
        {
            mProgressReporter = progress;
            mTaskCompletionSource.SetResult(null);
            return CreateGroupAndSubgroupsCompletionTask();
        }

        /// <summary>
        /// Each task completion reports a running count against the total computed at start; for
        /// example, three tasks report 1/3, 2/3 and 3/3. With no tasks, a single 0/0 report is sent
        /// instead.
        /// </summary>
        public Task ExecuteTasks(IProgress<TaskGroupProgressInfo> progress = null)
        {
            IProgress<object> progressInterface = null;
            if (progress != null)
            {
                int numberOfCompletedTasks = 0;
                int totalTasks = GetTotalTaskCount();

                progressInterface = new SimpleProgress<object>(
                    (_) =>
                    {
                        progress?.Report(
                            new TaskGroupProgressInfo{ TasksCompleted = ++numberOfCompletedTasks, TotalTasks = totalTasks }
                        );
                    }
                );

                if (totalTasks == 0)
                {
                    // Incase the callback needs to do something when there
                    // are no tasks, report here
                    progress?.Report(
                        new TaskGroupProgressInfo { TasksCompleted = 0, TotalTasks = 0 }
                    );
                }
            }

            return ExecuteTasks(progressInterface);
        }

        #region Properties
        /// <summary>
        /// Completes only when ExecuteTasks runs; subclasses chain their first tasks on it.
        /// </summary>
        protected Task RootTask
        {
            get => this.mTaskCompletionSource.Task;
        }
        #endregion

    }
}
