/*
 * Returns the component-wise reciprocal of a vector, which the box ray test multiplies by in place
 * of dividing.
 */
using Ixtarex.Engine;

namespace Game
{
    public static class Vector3Ext
    {
        public static Vector3 Inverse(this Vector3 vec)
        {
            return new Vector3(1 / vec.X, 1 / vec.Y, 1 / vec.Z);
        }
    }
}
