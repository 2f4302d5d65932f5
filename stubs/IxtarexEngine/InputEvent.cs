// Stand-in for the engine's input events of Ixtarex.Engine: an event of some kind, a touch on the screen, and a key.
namespace Ixtarex.Engine
{
	public class InputEvent
	{
		public enum Domains : uint { UI = 1, GamePad = 2, Game = 4 }

		public InputManager.InputEventType type;
	}

	public class TouchPadEvent : InputEvent
	{
		public uint touchId;
		public float pointX, pointY;
	}

	/// <summary>A key going down or up.</summary>
	public class KeyboardEvent : InputEvent
	{
		public Keyboard.Key key;
	}
}
