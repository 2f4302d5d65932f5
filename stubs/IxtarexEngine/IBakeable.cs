// Stand-in for the engine's bake contract (Ixtarex.Engine.IBakeable): a component that precomputes its data when asked.
namespace Ixtarex.Engine
{
	public interface IBakeable
	{
		void Bake();
	}
}
