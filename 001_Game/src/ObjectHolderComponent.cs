/*
 * Game component that owns one T instance, created with the component and never replaced.
 */
namespace Game;

public class ObjectHolderComponent<T> : GameComponent where T : new()
{
	public T RefObject { get; } = new T();

}
