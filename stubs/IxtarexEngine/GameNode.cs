// Stand-in for the engine's node interfaces of Ixtarex.Engine: a node of the object tree, and the friend calls between objects and components.
namespace Ixtarex.Engine
{
	public interface IGameNode
	{
		string Name { get; set; }
		GameObject ParentNode { get; }
	}

	public interface IEngineFriendComponent
	{
		void Attach();
		void Detach();
	}

	public interface IEngineFriendObject
	{
		void AttachComponent(Component component);
		void DetachComponent(Component component);
	}
}
