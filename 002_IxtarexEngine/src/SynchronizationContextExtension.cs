/*
 * Runs a function through a game context: inline when the option is Send and the caller is on the
 * executing thread, otherwise queued for a later ExecuteItems.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public static class SynchronizationContextExtension
	{
		public static Task Run(this GameSynchronizationContext context, Action function, SynchronizationContextRunOption option = SynchronizationContextRunOption.Send)
		{
			return context.Run(delegate
			{
				function();
				return true;
			}, option);
		}

		public static Task<TResult> Run<TResult>(this GameSynchronizationContext context, Func<TResult> function, SynchronizationContextRunOption option = SynchronizationContextRunOption.Send)
		{
			if (option == SynchronizationContextRunOption.Send && context.IsOnExecutingThread)
			{
				// Here the function runs synchronously, so its exception is thrown from Run itself
				// rather than stored in the task.
				return Task.FromResult(function());
			}
			using (context.Scope())
			{
				return new Func<Task<TResult>>(async delegate
				{
					// With this context Current inside the scope, Task.Yield posts the rest of the
					// delegate to the context's queue, so the function runs at a later
					// ExecuteItems and the caller is not blocked.
					await Task.Yield();
					return function();
				})();
			}
		}
	}
}
