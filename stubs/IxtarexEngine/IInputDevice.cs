// Stand-in for the engine's input device interface (Ixtarex.Engine.IInputDevice): a device the input manager polls each frame.
namespace Ixtarex.Engine
{
	public interface IInputDevice
	{
		void Dispatch(Time dt);
	}
}
