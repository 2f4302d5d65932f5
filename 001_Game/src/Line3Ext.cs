using Ixtarex.Engine;

namespace Game
{
    public static class Line3Ext
    {
        public static Vector3? FindTriangleIntersection(this Line3 line, Vector3[] trianglePoints)
        {
            Vector3 rayOrigin = line.Start;
            // The normalized direction makes t a distance, which is compared with the segment
            // length below.
            Vector3 rayVector = line.NormalizedDirection;
            //Find vectors for two edges sharing vertex/point 0
            Vector3 edge1 = trianglePoints[1] - trianglePoints[0];
            Vector3 edge2 = trianglePoints[2] - trianglePoints[0];
            Vector3 h = rayVector.Cross(edge2);
            float a = edge1.Dot(h);
            // Values of a near zero mean the ray runs parallel to the triangle plane; the 1e-6
            // tolerance also avoids dividing by zero.
            if (a > -0.000001f && a < 0.000001f)
                return null;    // This ray is parallel to this triangle.
            float f = 1 / a;
            Vector3 s = rayOrigin - trianglePoints[0];
            float u = f * s.Dot(h);
            // u and v are barycentric coordinates; the hit is inside only when both are
            // non-negative and their sum is at most 1.
            if (u < 0.0 || u > 1.0)
                return null;
            Vector3 q = s.Cross(edge1);
            float v = f * rayVector.Dot(q);
            if (v < 0.0 || u + v > 1.0)
                return null;
            // At this stage we can compute t to find out where the intersection point is on the line.
            float t = f * edge2.Dot(q);
            // We are dealing with a line segment so we need to check the "parameter" of intersection.
            // Remember, a parametric line consists of a start point and a direction vector.
            // t = lineStart.x + lineDir.x*t, y = lineStart.y + lineDir.y*t, z = lineStart.z + lineDir.z*t
            // A t == 0 means the intersection point == start of lineline
            bool isIntersectionAlongLine = t > 0.000001f && t < line.Direction.Length;
            if (isIntersectionAlongLine)
            {
                var hitP = rayOrigin + rayVector * t;
                return hitP;
            }
            else
                return null; //This means that there is a line intersection but not a ray intersection.
        }
    }
}
