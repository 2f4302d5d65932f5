/*
 * SimpleProgress raises its event directly on the reporting thread, unlike Progress<T>, which
 * posts to a captured context. TaskGroupProgressInfo carries completed and total counts.
 */
using Common;
using System;

namespace Game
{
    public class SimpleProgress<T> : IProgress<T>
    {
        public event EventHandler<T> ProgressEvent;

        void IProgress<T>.Report(T value)
        {
            ProgressEvent?.Invoke(this, value);
        }

        public SimpleProgress()
        {

        }

        public SimpleProgress(Action<T> action)
        {
            this.ProgressEvent += (sender, info) => action?.Invoke(info);
        }
    }

    public class TaskGroupProgressInfo
    {
        public int TotalTasks = 0;
        public int TasksCompleted = 0;
    }
}
