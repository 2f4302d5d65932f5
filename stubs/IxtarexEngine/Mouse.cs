// Stand-in for the engine's mouse device (Ixtarex.Engine.Mouse): no mouse here, so the wheel stays where it is set.
namespace Ixtarex.Engine
{
	public class Mouse : IInputDevice
	{
		public float Wheel { get; set; }

		public void Dispatch(Time dt) { }
	}
}
