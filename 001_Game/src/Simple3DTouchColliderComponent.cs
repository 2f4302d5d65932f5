/*
 * Treats the object as a sphere of Radius around its world position. A line hits when its squared
 * distance to that point is strictly below the squared radius.
 */
using Ixtarex.Engine;


namespace Game
{
    /// <summary>
    /// Gives an object the ability to detect touch input.
    /// </summary>
    [Component("Simple3DTouchCollider")]
    public class Simple3DTouchColliderComponent : Component, ITouchCollider
    {
        /// <summary>
        /// The setter keeps this in step with the radius, e.g. Radius 2 gives 4.
        /// </summary>
        private float mRadiusSq = 1.0f;
        private float mRadius = 1.0f;

        public float Radius
        {
            get { return mRadius; }
            set
            {
                mRadius = value;
                mRadiusSq = mRadius * mRadius;
            }
        }

        public bool TestLineHit(Line3 line)
        {
            bool hit = false;

            var dist = line.DistanceSqToPoint(GameObject.WorldPosition);

            // Strict comparison: with radius 2, distance squared 3.9 hits and 4 misses.
            if (dist < mRadiusSq)
            {
                hit = true;
            }

            return hit;
        }
    }

}
