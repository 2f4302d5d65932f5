/*
 * Keeps the game states in a list used as a stack, where the last element is the current state.
 * Instance is the manager held by the first active GameStateManagerComponent in the world. Pushing
 * suspends the old top, then starts, resumes and readies the new state. Popping suspends and stops
 * the top state, then resumes the state beneath and triggers its "enter_section" point cut. The
 * IsMethodActive flag makes push, pop, pop-until and clear do nothing and log an error if one of
 * them is called while another is still running. Update forwards only to the current state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Common;
using SwfInterface;

namespace Game
{
	public sealed class GameStateManager
	{
		//-- Singleton.
		public static GameStateManagerComponent Component
		{
			// Null when there is no world or no active manager component, which is why callers use
			// Instance?.
			get { return GameApplication.Instance.World?.EnumerateActiveComponents<GameStateManagerComponent>()?.FirstOrDefault(); }
		}

		public static GameStateManager Instance
		{
			get { return Component?.RefObject; }
		}
		//-- Singleton.

		private bool IsMethodActive {get; set;}
		/// <summary>
		/// Index 0 is the bottom of the stack; the last element is the current state.
		/// </summary>
		private List<GameState> GameStates { get; set; } = new List<GameState>(); 

		public GameState CurrentGameState
		{
			get { return GameStates.LastOrDefault(); }
		}

		public bool mShouldShowCannotGoBack = true;

		public void Update()
		{
			CurrentGameState?.UpdateState();
		}
		
		public void Destroy()
		{
			ClearStates();
		}

		public bool HasState<T>() where T : GameState
		{
			return GetState<T>() != null;
		}

		public T GetState<T>() where T : GameState
		{
			var stateType = typeof(T);
			// Matches the exact runtime type only, so subclasses are not found, and it returns the
			// match nearest the bottom.
			return GameStates.Find(gameState => gameState.GetType() == stateType) as T;
		}

		public GameState GetState(Type stateType)
		{
			return GameStates.Find(gameState => gameState.GetType() == stateType);
		}

		/// <summary>
		/// If the state is null, the push is refused and the stack is left empty.
		/// </summary>
		public T SetCurrentState<T>(T state) where T : GameState
		{
			ClearStates();
			return PushState(state);
		}

		/// <summary>
		/// If a state of exactly type T exists, the manager pops down to it. A non-scene state
		/// found this way is then popped and the passed instance pushed in its place. For a scene
		/// state, the existing instance stays and is returned, and the passed instance is not
		/// pushed. Otherwise the passed state is simply pushed.
		/// </summary>
		public T GoToState<T>(T state) where T : GameState
		{
			T result = GetState<T>();
			if (result != null)
			{
				PopUntilState<T>();
			
				// If we're trying to GoToState, but the state is seen as the current state
				// we need to pop the state to push it back on, since some states have
				// local data/UI that needs to be refreshed (current approved solution).
				LogUtils.Assert(result is SceneGameState, "Tried to pop a base state");
				if (!(result is SceneGameState))
				{
					PopState();
					result = PushState(state);
				}
			}
			else
			{
				result = PushState(state);
			}
			return result;
		}
		
		private T PushState<T>(T state) where T : GameState
		{
			if (state == null)
			{
				LogUtils.Error("Provided state is null.");
				return default(T);
			}
			// Rejects a second push of the same instance; a different instance of the same type is
			// accepted, with only a warning.
			if (GameStates.Find(gameState => gameState == state) != null)
			{
				LogUtils.Error("Cannot add a state that already exists.");
				return default(T);
			}

			int count = GameStates.Where(gameState => gameState.GetType() == state.GetType()).Count();
			if (count > 0)
			{
				LogUtils.Warning($"There are currently {count} states of type: {state.GetType().Name}.  This may be an error.");
			}
			
			// The guard is taken only after validation, so the early error returns above never
			// leave the flag set.
			if (DebugSetMethodActive())
			{
				return default(T);
			}
			
			CurrentGameState?.SuspendState();

			InputManagerComponent.Instance?.ClearAllTouches();
			
			SwfButtonManager.ForceCancelAll();
			
			LogUtils.Info("Game state pushed: " + state.GetType().Name);
			
			GameStates.Add(state);
			
			// Start and Resume run while the guard is held; the guard is released before
			// ReadyState so ready handlers can call back into the manager.
			CurrentGameState.StartState();
			CurrentGameState.ResumeState();
			
			DebugSetMethodInactive();
			
			CurrentGameState.ReadyState();
			CurrentGameState.TriggerPointCut("enter_section");
			
			return state;
		}

		public void PopState()
		{
			if (DebugSetMethodActive())
			{
				return;
			}

			PopStateUnsafe();
			
			DebugSetMethodInactive();
		}

		public void PopUntilState<T>() where T : GameState
		{
			if (DebugSetMethodActive())
			{
				return;
			}
			
			// When T is already on top, nothing is resumed and no point cut fires.
			if (CurrentGameState is T)
			{
				DebugSetMethodInactive();
				return;
			}
			
			// Stops at one remaining state, so the bottom state is never removed even if it is not
			// a T, and that state is then resumed.
			while (!(CurrentGameState is T) && GameStates.Count > 1)
			{
				if (CurrentGameState != null)
				{
					LogUtils.Info("Game state popped: " + CurrentGameState.GetType().Name);

					CurrentGameState.SuspendState();
					CurrentGameState.StopState();
					GameStates.RemoveAt(GameStates.Count - 1);
				}
			}

			if (CurrentGameState != null)
			{
				SwfButtonManager.ForceCancelAll();
				
				CurrentGameState.ResumeState();
				CurrentGameState.TriggerPointCut("enter_section");
			}
			
			DebugSetMethodInactive();
		}
		
		public void ClearStates()
		{
			if (DebugSetMethodActive())
			{
				return;
			}
			
			// Each state is suspended and then stopped from the top down, and nothing is resumed
			// afterwards.
			while (GameStates.Count > 0)
			{
				CurrentGameState.SuspendState();
				CurrentGameState.StopState();
				GameStates.RemoveAt(GameStates.Count - 1);
			}
			
			DebugSetMethodInactive();
		}

		public bool PopIfTopmost<T>() where T : GameState
		{
			if (typeof(T) == CurrentGameState.GetType())
			{
				PopState();
				return true;
			}
			return false;
		}

		public bool PopIfTopmost(GameState state)
		{
			if ((state != null) && (state == CurrentGameState))
			{
				PopState();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs without the guard; PopState takes the guard around it. On an empty stack it does
		/// nothing.
		/// </summary>
		private void PopStateUnsafe()
		{
			if (CurrentGameState != null)
			{
				LogUtils.Info("Game state popped: " + CurrentGameState.GetType().Name);

				CurrentGameState.SuspendState();
				CurrentGameState.StopState();
				GameStates.RemoveAt(GameStates.Count - 1);
			}

			if (CurrentGameState != null)
			{
				SwfButtonManager.ForceCancelAll();
				
				CurrentGameState.ResumeState();
				CurrentGameState.TriggerPointCut("enter_section");
			}
		}

		/// <summary>
		/// Each state is started, resumed and suspended at once, so it sits inactive under whatever
		/// is pushed next; the first list element ends up deepest. This method takes no guard, does
		/// no duplicate check and fires no point cut.
		/// </summary>
		public void PushSuspendedState(List<GameState> states)
		{
			SwfButtonManager.ForceCancelAll();
			
			CurrentGameState?.SuspendState();
			
			foreach (GameState state in states)
			{
				GameStates.Add(state);
				state.StartState();
				state.ResumeState();
				state.SuspendState();
			}
		}

		/// <summary>
		/// Returns true, meaning the caller must abort, when another guarded call is in progress.
		/// Otherwise it sets the flag, and the caller must clear it on every exit path.
		/// </summary>
		private bool DebugSetMethodActive()
		{
			if (IsMethodActive)
			{
				LogUtils.Error("Dangerous cyclical flow detected! GameStateManagerComponent is " +
				                "already running a method.");
				return true;
			}
			
			IsMethodActive = true;
			return false;
		}

		private void DebugSetMethodInactive()
		{
			IsMethodActive = false;
		}
	}
}
