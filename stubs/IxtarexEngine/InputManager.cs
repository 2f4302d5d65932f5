// Stand-in for the engine's Ixtarex.Engine.InputManager: the input events that the platform layer
// hands to the engine (here, the on-screen keyboard showing and hiding).
using System;

namespace Ixtarex.Engine
{
	public class InputManager : ISystem
	{
		public enum InputEventType { Touchpad_Began, Touchpad_Moved, Touchpad_Ended, Key_Down, Key_Up }

		/// <summary>
		/// A handler of input events for a world, while it lives: Dispatch offers each event to the hooks by
		/// priority, highest first, until one takes it.
		/// </summary>
		public class InputHook : IDisposable
		{
			public InputHook(Func<InputEvent, bool> handler, uint priority, World world)
			{
				Handler = handler; Priority = priority; World = world;
				lock (hooks)
				{
					hooks.Add(this);
					hooks.Sort((a, b) => b.Priority.CompareTo(a.Priority));
				}
			}

			public Func<InputEvent, bool> Handler { get; }
			public uint Priority { get; }
			public World World { get; }

			public void Dispose()
			{
				lock (hooks) hooks.Remove(this);
			}
		}

		static readonly System.Collections.Generic.List<InputHook> hooks = new System.Collections.Generic.List<InputHook>();

		/// <summary>Offers the event to the hooks; true when one took it.</summary>
		public static bool Dispatch(InputEvent inputEvent)
		{
			InputHook[] current;
			lock (hooks) current = hooks.ToArray();
			foreach (var hook in current)
				if (hook.Handler(inputEvent))
					return true;
			return false;
		}

		/// <summary>Raised with a device that has input for the game.</summary>
		public event Action<IInputDevice> OnInputReceived;

		void ISystem.OnCreate() { }
		void ISystem.OnUpdate(double dt) { }
		void ISystem.OnDestroy() { }

		/// <summary>Screen width and height, then the keyboard's area: x, y, width, height.</summary>
		public static event Action<int, int, int, int, int, int> KeyboardWillShow;
		public static event Action<int, int, int, int, int, int> KeyboardWillHide;

		public static void OnKeyboardWillShow(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			KeyboardWillShow?.Invoke(screenWidth, screenHeight, x, y, width, height);
		}

		public static void OnKeyboardWillHide(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			KeyboardWillHide?.Invoke(screenWidth, screenHeight, x, y, width, height);
		}
	}
}
