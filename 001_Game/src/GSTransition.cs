/*
 * Runs a loading step between the current game state and a target state, using a GSTransition
 * instance owned by a GSTransitionComponent. Create configures that instance: it takes the top of
 * the given stack as the target and keeps the rest of the stack. It builds the loading tasks from
 * the target, or from the first scene state found below it, and records the state being left. When
 * the state manager readies the transition, OnStateReady shows the loading screen and runs the
 * tasks, raising TaskFinished as they progress. It then rebuilds the manager's stack with the
 * remaining states suspended and the target on top. Create must run before the transition is
 * pushed, because OnStateReady reads only the fields that Create sets.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Ixtarex.Engine;
using Manhattan;
using Common;
using UserInterface;
using Game.Components.UI;

namespace Game
{
	[Ixtarex.Engine.Component("Game State/GSTransitionComponent", true)]
	public class GSTransitionComponent : ObjectHolderComponent<GSTransition>
	{
		public GameState StateToLoad
		{
			// Returns null when the component holds no GSTransition.
			get { return RefObject?.StateToLoad; }
		}
	}

	public class GSTransition : GameState
	{
		public class TaskEventArgs : EventArgs
		{
			public int TotalTasks;
			public int TasksCompleted;
		}
		
		public GameState StateToLoad { get; private set; }
		/// <summary>
		/// The caller's stack after its top has been popped off as StateToLoad; the transition
		/// keeps this same object and clears it once loading ends.
		/// </summary>
		public Stack<GameState> ExtraStatesInStack { get; private set; }
		public TaskGroup LoadingTasks { get; private set; }
		
		public virtual event EventHandler StateStarted;
		public virtual event EventHandler StateResumed;
		public virtual event EventHandler StateLoaded;
		public virtual event EventHandler<TaskEventArgs> TaskFinished;
	
		/// <summary>
		/// The manager's current state captured in Create, before this transition is pushed, so the
		/// loading screen can track the change from it to StateToLoad.
		/// </summary>
		private GameState LeavingState = null;

		/// <summary>
		/// Wraps the single state in a one-element stack, so ExtraStatesInStack ends up empty after
		/// the pop in the other overload.
		/// </summary>
		public static GSTransition Create(GameObject parent, GameState stateToLoad)
		{
			Stack<GameState> stack = new Stack<GameState>();
			stack.Push(stateToLoad);
			
			return Create(parent, stack);
		}
		
		public static GSTransition Create(GameObject parent, Stack<GameState> statesInStack)
		{
			if (statesInStack == null)
			{
				LogUtils.Error("Invalid state stack.");
				return null;
			}

			// The pop happens before any check, so the caller's stack has already lost its top
			// even when Create returns null.
			GameState stateToLoad = statesInStack.Pop();
			
			if (GameObjectUtils.IsInvalid(parent))
			{
				LogUtils.Error("Invalid parent object.");
				return null;
			}
			
			if (stateToLoad == null)
			{
				LogUtils.Error("Invalid state object.");
				return null;
			}
			
			var component = parent.GetComponent<GSTransitionComponent>();
			// Reconfigures the instance held by the parent's component rather than building a new
			// one, so every Create on the same parent returns the same object.
			var transition = component.RefObject;
			
			// Look for a scene state to create the loading tasks from.
			var sceneState = stateToLoad as SceneGameState ?? 
				(SceneGameState)statesInStack.ToList().Find(s => s is SceneGameState);

			if (sceneState == null)
			{
				LogUtils.Error("No scene to transition found");
				return null;
			}

			transition.StateToLoad = stateToLoad;
			transition.LoadingTasks = sceneState.CreateLoadingTasks();
			transition.ExtraStatesInStack = statesInStack;
			transition.LeavingState = GameStateManager.Instance.CurrentGameState;
			
			LogUtils.Info($"{nameof(GSTransition)} was created with {transition.LoadingTasks.GetTotalTaskCount()} pending load tasks.");
			return transition;
		}

		/// <summary>
		/// PushState clears its reentrancy flag before calling ReadyState, so the manager calls
		/// below are not rejected as cyclical, even if the awaited tasks finish synchronously.
		/// </summary>
		protected override async void OnStateReady()
		{
			LoadingScreenControllerComponent.Instance?.Show();
			LoadingScreenControllerComponent.Instance?.Controller.BeginTracking(LeavingState, StateToLoad);

			StateStarted?.Invoke(this, EventArgs.Empty);

			SimpleProgress<TaskGroupProgressInfo> progress = new SimpleProgress<TaskGroupProgressInfo>(info =>
			{
				TaskFinished?.Invoke(this, new TaskEventArgs { TasksCompleted = info.TasksCompleted, TotalTasks = info.TotalTasks });
			});
			
			await LoadingTasks.ExecuteTasks(progress);

			LoadingScreenControllerComponent.Instance?.Hide();
			
			// This also removes the transition itself, because it is on the manager's stack.
			GameStateManager.Instance.ClearStates();

			if (ExtraStatesInStack != null)
			{
				// A Stack enumerates top first, so reversing it adds the bottom state first. For
				// example, from a stack of A, B, C with C on top, the target is C and the
				// remaining B, A are reversed to A, B. The manager then holds A, B, and GoToState
				// puts C above them.
				GameStateManager.Instance.PushSuspendedState(ExtraStatesInStack.Reverse().ToList());
			}
			
			GameStateManager.Instance.GoToState(StateToLoad);

			StateLoaded?.Invoke(this, EventArgs.Empty);
			
			ExtraStatesInStack.Clear();
		}

		protected override void OnStateResumed()
		{
			base.OnStateResumed();
			
			StateResumed?.Invoke(this, EventArgs.Empty);
		}

		public override bool ShouldTransitionOnDisconnect() { return false; }
	}
}
