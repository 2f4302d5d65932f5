// Stand-in for the engine's sequence library (Ixtarex.Sequences), its state machine: the named state of a script component
// and the events of changing it; Start tells that the sequence starts.
using System;

namespace Ixtarex.Sequences
{
	public class StateChangedEventArgs : EventArgs
	{
		public StateChangedEventArgs(string oldState, string newState) { OldState = oldState; NewState = newState; }
		public string OldState { get; }
		public string NewState { get; }
	}

	public delegate void StateChangedDelegate(object sender, StateChangedEventArgs e);

	public interface IStateMachine
	{
		string State { get; }
		void SetState(string state);
	}

	public class StateMachine : IStateMachine
	{
		public StateMachine(IScriptComponent owner) { Owner = owner; }

		public IScriptComponent Owner { get; }
		public string State { get; private set; } = "";

		public event StateChangedDelegate ChangingState;
		public event StateChangedDelegate ExitState;
		public event StateChangedDelegate EnterState;
		public event StateChangedDelegate PostEnterState;
		public event EventHandler SequenceStart;

		public void Start() => SequenceStart?.Invoke(this, EventArgs.Empty);

		/// <summary>Changing, exit of the old state, then enter and post-enter of the new one.</summary>
		public void SetState(string state)
		{
			var e = new StateChangedEventArgs(State, state);
			ChangingState?.Invoke(this, e);
			ExitState?.Invoke(this, e);
			State = state;
			EnterState?.Invoke(this, e);
			PostEnterState?.Invoke(this, e);
		}
	}
}
