using System.Linq;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Game
{
    /// <summary>
    /// Adds a touch collider that checks for intersections with a collider mesh which can contain
    /// multiple child objects, each of which should have a mesh.
    /// </summary>
    [Component("Game/EmbeddedCustomColliderComponent")]
    public class EmbeddedCustomColliderComponent : GameComponent, ITouchCollider
    {
        /// <summary>
        /// Looked up by name on every access; the parent object must be named "collider" exactly.
        /// </summary>
        private GameObject ColliderParent => GameObject.GetChildByName("collider");

        /// <summary>
        /// Yields nothing when there is no "collider" child, so the mesh loop below is skipped.
        /// </summary>
        private IEnumerable<GameObject> ColliderObjects => ColliderParent?.Children ?? Enumerable.Empty<GameObject>();

        /// <summary>
        /// Children without a mesh component are ignored rather than failing the test.
        /// </summary>
        private IEnumerable<MeshComponent> ColliderMeshes => ColliderObjects.Select(co => co.GetComponent<MeshComponent>()).Where(mc => mc != null);

        /// <summary>
        /// Makes sure that the collider parent object does not get rendered.
        /// </summary>
        protected override void OnCreate()
        {
            // The collider parent only defines hit geometry, so disabling it keeps it from being
            // rendered while its meshes stay queryable.
            if (ColliderParent != null)
                ColliderParent.Enabled = false;
        }

        /// <summary>
        /// Tests if a given line intersects with the collider.
        /// </summary>
        /// <param name="line">The line to test.</param>
        /// <returns>Whether or not there was a hit.</returns>
        public bool TestLineHit(Line3 line)
        {
            // If we have a collider parent, then we have an explicit definition for the collider and should always use it
            // rather than checking for any other collider type.
            foreach (MeshComponent meshComp in ColliderMeshes)
            {
                // The line is moved into the mesh's object space so it can be compared with the
                // local bounding box and raw triangle vertices.
                var localLine = meshComp.GameObject.WorldToObject(line);

                // The cheap bounding-box check runs first; triangles are only built and tested
                // when the line enters the box.
                if (meshComp.LocalBoundingBox.FindLineIntersection(localLine).HasValue
                    // Go ahead and check all of the triangles
                    && GetColliderTrianglesForMesh(meshComp).Any(t => localLine.FindTriangleIntersection(t.Points).HasValue))
                    return true;
            }

            // If we don't have a collider parent, then determine the collision manually with the meshes
            // of the provided object.
            if (ColliderParent == null)
            {
                // Uses world bounding boxes here, so the line stays in world space, unlike the
                // per-mesh test above.
                var localBounds = (from m in GameObject.AllActiveComponents.OfType<MeshComponent>() select m.WorldBoundingBox);

                // Aggregate without a seed throws on an empty sequence, so an object with no
                // active meshes must be guarded.
                if (localBounds.Any())
                {
                    // The union of all mesh boxes gives one coarse box; a hit anywhere inside it
                    // counts, with no triangle test.
                    AxisBox3 totalBounds = localBounds.Aggregate((b1, b2) => Ixtarex.Engine.AxisBox3.Union(b1, b2));

                    // Only test when bounds are valid.
                    return totalBounds.FindLineIntersection(line) != null;
                }
            }

            // By default, completely miss
            return false;
        }

        /// <summary>
        /// Vertices come as a flat array, three per triangle in order.
        /// </summary>
        private IEnumerable<Triangle> GetColliderTrianglesForMesh(MeshComponent mesh)
        {
            Vector3[] triangleVertices = mesh.GetAllTriangles();

            // Integer division drops any trailing one or two vertices, e.g. 10 vertices give 3
            // triangles.
            int numTrinagles = triangleVertices.Length / 3;
            for (int i = 0; i < numTrinagles; i++)
            {
                int vertIndex = i * 3;

                yield return new Triangle()
                {
                    Point1 = triangleVertices[vertIndex],
                    Point2 = triangleVertices[vertIndex + 1],
                    Point3 = triangleVertices[vertIndex + 2]
                };
            }
        }

        /// <summary>
        /// A simple helper class used in the case while going over all the triangles in a collider.
        /// </summary>
        private class Triangle
        {
            public Vector3 Point1 { get; set; }
            public Vector3 Point2 { get; set; }
            public Vector3 Point3 { get; set; }

            /// <summary>
            /// Builds a new array on every read.
            /// </summary>
            public Vector3[] Points => new Vector3[] { Point1, Point2, Point3 };
        }
    }
}
