/*
 * A game object is valid only when it is non-null and its Destroyed flag is false.
 */
using Ixtarex.Engine;

namespace Common
{
    public static class GameObjectUtils
    {
        public static bool IsInvalid(GameObject gameObject)
        {
            return !IsValid(gameObject);
        }

        public static bool IsValid(GameObject gameObject)
        {
            return gameObject != null && !gameObject.Destroyed;
        }
    }

}
