// Stand-in for the engine's task and progress helpers (Ixtarex.Util): waiting on a task while pumping, and sub-ranges of a progress.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	public static class TaskExtensions
	{
		/// <summary>Runs idle until the task ends, then returns (rethrowing the task's exception).</summary>
		public static void BusyWait(this Task task, Action idle)
		{
			while (!task.IsCompleted)
			{
				idle();
				Thread.Yield();
			}
			task.GetAwaiter().GetResult();
		}
	}

	/// <summary>A progress reporting into [start, start + range] of its parent.</summary>
	public class ChildProgress : IProgress<float>
	{
		readonly IProgress<float> parent;
		readonly float start, range;

		ChildProgress(IProgress<float> parent, float start, float range) { this.parent = parent; this.start = start; this.range = range; }

		public static IProgress<float> FromParent(IProgress<float> parent, float start, float range)
			=> parent == null ? null : new ChildProgress(parent, start, range);

		public void Report(float value) => parent.Report(start + value * range);
	}
}
