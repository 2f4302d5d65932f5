// Stand-in for the engine's Ixtarex.Util.MoreAsync: helpers for tasks started and not awaited, and for cancellation sources.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	public static class MoreAsync
	{
		/// <summary>Lets the task run on without awaiting it; a fault is logged instead of lost.</summary>
		public static void FireAndForgetTask(this Task task)
		{
			task?.ContinueWith(t => Console.Error.WriteLine("[Error] fire-and-forget task failed: " + t.Exception?.GetBaseException().Message),
				TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>Cancels and disposes the source, and clears the reference.</summary>
		public static void CancelAndDispose(ref CancellationTokenSource source)
		{
			CancellationTokenSource s = source;
			source = null;
			if (s != null)
			{
				s.Cancel();
				s.Dispose();
			}
		}
	}
}
