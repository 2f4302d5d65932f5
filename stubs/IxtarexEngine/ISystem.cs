// Stand-in for the engine's Ixtarex.Engine.ISystem: an application-wide system that GameApplication creates, updates and destroys.
namespace Ixtarex.Engine
{
	public interface ISystem
	{
		void OnCreate();
		void OnUpdate(double dt);
		void OnDestroy();
	}
}
