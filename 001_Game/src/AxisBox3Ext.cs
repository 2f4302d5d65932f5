/*
 * Finds where a ray, or a line segment, first meets an axis-aligned box, and returns null on a
 * miss. The segment version casts a ray from the segment's start along its normalized direction,
 * then checks the hit against the segment.
 */
using Ixtarex.Engine;

namespace Game
{
    public static class AxisBox3Ext
    {
        /// <summary>
        /// The ray hit is kept only when DistanceSqToPoint puts it within 1e-6 of the line;
        /// otherwise null is returned.
        /// </summary>
        public static Vector3? FindLineIntersection( this AxisBox3 box,Line3 line)
        {
            var result = FindRayIntersection(box, line.Start, line.NormalizedDirection);
            if (result.HasValue)
            {
                var remainingDist = line.DistanceSqToPoint(result.Value);
                if (remainingDist < 0.000001f)
                    return result.Value;
            }
            return null;
        }

        public static Vector3? FindRayIntersection(this AxisBox3 box, Vector3 orig, Vector3 dir)
        {

            // Slab test: each axis gives an entry and an exit distance along dir, and the box is
            // hit only where all three intervals overlap. The sign entries make MinEdge or MaxEdge
            // the near plane, swapping them for negative directions. Example: for box
            // (1,-1,-1)-(3,1,1), origin zero and dir (1,0,0), X gives 1 to 3, and Y and Z are
            // unbounded, so t is 1 and the hit is (1,0,0).
            Vector3 invdir = dir.Inverse();
            int[] sign = new int[3] { invdir.X < 0 ? 1 : 0, invdir.Y < 0 ? 1 : 0, invdir.Z < 0 ? 1 : 0 };
            Vector3[] parameters = {box.MinEdge, box.MaxEdge};

            var tmin = (parameters[sign[0]].X - orig.X) * invdir.X;
            var tmax = (parameters[1 - sign[0]].X - orig.X) * invdir.X;

            var tymin = (parameters[sign[1]].Y - orig.Y) * invdir.Y;
            var tymax = (parameters[1 - sign[1]].Y - orig.Y) * invdir.Y;

            if ((tmin > tymax) || (tymin > tmax))
                return null;

            if (tymin > tmin)
                tmin = tymin;

            if (tymax < tmax)
                tmax = tymax;

            var tzmin = (parameters[sign[2]].Z - orig.Z) * invdir.Z;
            var tzmax = (parameters[1 - sign[2]].Z - orig.Z) * invdir.Z;

            if ((tmin > tzmax) || (tzmin > tmax))
                return null;

            if (tzmin > tmin)
                tmin = tzmin;


            if (tzmax < tmax)
                tmax = tzmax;

            // A negative tmin means the origin is inside the box, so the exit point is used
            // instead. If both are negative, the box lies behind the origin.
            var t = tmin < 0 ? tmax : tmin;
            if (t < 0)
                return null;


            var result = orig + dir * t;
            return result;
        }
    }
}
