// Stand-in for the engine's keyboard device (Ixtarex.Engine.Keyboard): no keyboard here; the keys the game listens for.
namespace Ixtarex.Engine
{
	public class Keyboard : IInputDevice
	{
		public enum Key { Back, ESCAPE }

		public void Dispatch(Time dt) { }
	}
}
