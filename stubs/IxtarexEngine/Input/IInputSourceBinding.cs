// Stand-in for the engine's input binding contract (Ixtarex.Engine.Input.IInputSourceBinding): ties an input device's events to an action.
using System;

namespace Ixtarex.Engine.Input
{
	public interface IInputSourceBinding
	{
		void Bind(IInputDevice inputDevice, Action<float> action);
		void UnbindAll();
	}
}
