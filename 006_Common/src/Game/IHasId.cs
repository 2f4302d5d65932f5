/*
 * Lets a type expose an identifier of any chosen type.
 */
namespace Game {
    public interface IHasId<T> {
        T GetId();
    }
}
