// Stand-in for the engine's input manager component (Ixtarex.Engine.GameInputManagerComponent): keeps the devices it is given,
// polls them each update, and keeps the key listeners it is given (no keys are pressed here).
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class GameInputManagerComponent : Component
	{
		readonly List<IInputDevice> devices = new List<IInputDevice>();
		readonly List<(Action Listener, Keyboard.Key Key)> keyReleaseListeners = new List<(Action, Keyboard.Key)>();

		public event Action<Keyboard.Key> KeyPressedEvent;

		public void AddDevice(IInputDevice device) { devices.Add(device); }

		public void RemoveDevice(IInputDevice device) { devices.Remove(device); }

		public void AddKeyReleaseListener(Action listener, Keyboard.Key key) { keyReleaseListeners.Add((listener, key)); }

		public void RemoveKeyReleaseListener(Action listener, Keyboard.Key key) { keyReleaseListeners.Remove((listener, key)); }

		public override void OnUpdate()
		{
			foreach (IInputDevice device in devices.ToArray())
				device.Dispatch(World.DeltaTime);
		}
	}
}
