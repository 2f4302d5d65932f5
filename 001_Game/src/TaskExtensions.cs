/*
 * Runs a task without awaiting it through MoreAsync.FireAndForgetTask, then calls the callback
 * after it completes. If the callback is null, or the task faults so the await throws, the
 * callback is not run.
 */
using Ixtarex.Util;
using System;
using System.Threading.Tasks;

namespace Game
{
    public static class TaskExtensions
    {
        public static void RunAsyncWithCallback<T>(this Task<T> task, Action<T> callback)
        {
            MoreAsync.FireAndForgetTask(RunWithResultCallback());

            async Task RunWithResultCallback()
            {
                var res = await task;
                callback?.Invoke(res);
            }
        }

        public static void RunAsyncWithCallback(this Task task, Action callback)
        {
            MoreAsync.FireAndForgetTask(RunWithResultCallback());

            async Task RunWithResultCallback()
            {
                await task;
                callback?.Invoke();
            }
        }
    }
}
