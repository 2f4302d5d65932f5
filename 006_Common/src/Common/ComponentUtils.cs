/*
 * A component counts as valid only when it is non-null and its GameObject passes
 * GameObjectUtils.IsValid.
 */
using Ixtarex.Engine;

namespace Common
{
    public static class ComponentUtils
    {
        public static bool IsInvalid<T>(T component) where T : Component
        {
            return !IsValid(component);
        }


        public static bool IsValid<T>(T component) where T : Component
        {
            return component != null && GameObjectUtils.IsValid(component.GameObject);
        }

    }

}
