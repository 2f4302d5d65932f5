/*
 * Returns the game object's component of type T, adding one through AddComponent only when
 * GetComponent returns null.
 */
using Ixtarex.Engine;

namespace Game
{
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
