/*
 * A synchronization context that queues posted and sent callbacks and runs them only when
 * ExecuteItems is called, on whichever thread calls it. A static registry keyed by managed thread
 * id records which contexts belong to each thread, so Currents and Join can pump them. Scope makes
 * this context Current and restores the previous one on dispose. Scopes must be disposed in
 * reverse order on the thread that opened them, because the saved contexts live on a per-thread
 * stack. Send from any thread other than the executing one blocks until a later ExecuteItems runs
 * the item.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class GameSynchronizationContext : SynchronizationContext, IDisposable
	{
		public struct ContextScope : IDisposable
		{
			private GameSynchronizationContext Context;

			public ContextScope(GameSynchronizationContext context)
			{
				Context = context;
				Context.Enter();
			}

			public void Dispose()
			{
				Context.Leave();
			}
		}

		private sealed class WorkItem
		{
			internal readonly SendOrPostCallback callback;

			internal readonly object state;

			internal readonly ManualResetEventSlim reset;

			internal Exception exception;

			public WorkItem(SendOrPostCallback callback, object state, ManualResetEventSlim reset)
			{
				if (callback == null)
				{
					throw new ArgumentNullException("callback");
				}
				this.callback = callback;
				this.state = state;
				this.reset = reset;
			}

			/// <summary>
			/// The waiter is released once the callback has run, even if it throws; a sent
			/// callback's exception is kept for the sending thread instead of escaping here.
			/// </summary>
			public void Execute()
			{
				try
				{
					// A posted callback's exception is not caught, so it leaves ExecuteItems, and
					// the items still queued wait for the next call.
					callback(state);
				}
				catch (Exception ex) when (reset != null)
				{
					exception = ex;
				}
				finally
				{
					reset?.Set();
				}
			}
		}

		public static IEnumerable<GameSynchronizationContext> Currents
		{
			get
			{
				// Returns a copy taken under the lock, so callers can enumerate it while contexts
				// register or unregister.
				lock (allContexts)
				{
					if (allContexts.TryGetValue(Thread.CurrentThread.ManagedThreadId, out var value))
					{
						return value.ToList();
					}
					return Enumerable.Empty<GameSynchronizationContext>();
				}
			}
		}

		private static ThreadLocal<Stack<SynchronizationContext>> capturedContexts = new ThreadLocal<Stack<SynchronizationContext>>(() => new Stack<SynchronizationContext>());

		private static Dictionary<int, List<GameSynchronizationContext>> allContexts = new Dictionary<int, List<GameSynchronizationContext>>();

		private readonly ConcurrentQueue<WorkItem> workItems = new ConcurrentQueue<WorkItem>();

		public bool Enabled { get; set; } = true;

		internal bool HasWorkItems => !workItems.IsEmpty;

		private int executionThread;

		public bool IsOnExecutingThread => executionThread == Thread.CurrentThread.ManagedThreadId;

		public event Action WorkItemAdded;

		public GameSynchronizationContext()
		{
			executionThread = Thread.CurrentThread.ManagedThreadId;
			RegisterTo(executionThread);
		}

		public void Dispose()
		{
			UnregisterFrom(executionThread);
		}

		public ContextScope Scope()
		{
			return new ContextScope(this);
		}

		private void RegisterTo(int thread)
		{
			lock (allContexts)
			{
				if (allContexts.TryGetValue(thread, out var value))
				{
					value.Add(this);
				}
				else
				{
					allContexts[thread] = new List<GameSynchronizationContext>
					{
						this
					};
				}
			}
		}

		private void UnregisterFrom(int thread)
		{
			lock (allContexts)
			{
				if (allContexts.TryGetValue(thread, out var value))
				{
					value.Remove(this);
				}
			}
		}

		private void Enter()
		{
			capturedContexts.Value.Push(Current);
			SetSynchronizationContext(this);
		}

		private void Leave()
		{
			SetSynchronizationContext(capturedContexts.Value.Pop());
		}

		private void ExecuteNextWorkItem()
		{
			if (workItems.TryDequeue(out var result))
			{
				result.Execute();
			}
		}

		public void Reset()
		{
			while (HasWorkItems)
			{
				workItems.TryDequeue(out var _);
			}
		}

		public void ExecuteItems()
		{
			try
			{
				// While the context is disabled, nothing runs and queued items stay in the queue.
				if (!Enabled)
				{
					return;
				}
				int managedThreadId = Thread.CurrentThread.ManagedThreadId;
				// Running on a new thread moves the registration there, so Currents and
				// IsOnExecutingThread follow the thread that actually pumps the queue.
				if (executionThread != managedThreadId)
				{
					UnregisterFrom(executionThread);
					executionThread = managedThreadId;
					RegisterTo(executionThread);
				}
				using (Scope())
				{
					// The loop checks the queue again after each item, so items enqueued by
					// running callbacks also execute before this method returns.
					while (HasWorkItems)
					{
						ExecuteNextWorkItem();
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public override SynchronizationContext CreateCopy()
		{
			// Returning the same instance means that code which copies the context, such as await
			// continuations, still posts to this queue.
			return this;
		}

		public override void Post(SendOrPostCallback callback, object state)
		{
			workItems.Enqueue(new WorkItem(callback, state, null));
			this.WorkItemAdded?.Invoke();
		}

		public override void Send(SendOrPostCallback callback, object state)
		{
			// The scope makes this context Current while the callback runs inline, and also on the
			// sending thread while it waits.
			using (Scope())
			{
				if (IsOnExecutingThread)
				{
					callback(state);
				}
				else
				{
					using (ManualResetEventSlim reset = new ManualResetEventSlim())
					{
						WorkItem item = new WorkItem(callback, state, reset);
						workItems.Enqueue(item);
						this.WorkItemAdded?.Invoke();
						// Blocks the caller until the game thread reaches this item and runs it; the
						// callback's exception is rethrown here, as when it runs inline.
						reset.Wait();
						if (item.exception != null)
						{
							ExceptionDispatchInfo.Capture(item.exception).Throw();
						}
					}
				}
			}
		}

		public static void Join(Task task, Action idle = null)
		{
			// The thread's contexts are copied once here, so contexts registered later are not
			// pumped by this call.
			IEnumerable<GameSynchronizationContext> contexts = Currents;
			if (!contexts.Any() && idle == null)
			{
				task.Wait();
				return;
			}
			// Instead of a plain blocking wait, BusyWait receives a delegate that pumps every
			// context of this thread and then calls idle. This lets continuations queued to those
			// contexts run while the task is awaited.
			task.BusyWait(delegate
			{
				foreach (GameSynchronizationContext item in contexts)
				{
					item.ExecuteItems();
				}
				idle?.Invoke();
			});
		}
	}
}
