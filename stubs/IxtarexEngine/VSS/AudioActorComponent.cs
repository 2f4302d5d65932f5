// Stand-in for the audio framework's actor component (Ixtarex.VSS): plays no sound, keeps the states and variables set on it and the actions started.
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
	public class AudioActorComponent : Component
	{
		public Dictionary<string, string> States { get; } = new Dictionary<string, string>();
		public Dictionary<string, float> Variables { get; } = new Dictionary<string, float>();
		public List<string> StartedActions { get; } = new List<string>();

		public void SetState(string label, string value) { States[label] = value; }

		public void SetVariable(string label, float value) { Variables[label] = value; }

		public void StartAction(string label) { StartedActions.Add(label); }
	}
}
