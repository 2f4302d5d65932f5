using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// This component holds all of the gameplay rules for the inner workings of shelves.
    /// </summary>
    [Component("Set/Scene Config", false)]
    public sealed class ShelvesSceneConfig : GameComponent
    {
        public bool DebugSpawnSets { get; set; }
        public bool DebugShowOpenGridSpots { get; set; }

        /// <summary>
        /// The grid plane faces +Z and sits at GridSlotDepth, so the default of 5 gives the plane z
        /// = 5. It is rebuilt on every read and follows later depth changes.
        /// </summary>
        public Plane GridPlane { get { return Plane.FromPointNormal(new Vector3(0, 0, GridSlotDepth), new Vector3(0, 0, 1)); } }
        public float GridSlotSize { get; set; } = 3.25f;
        public float GridSlotDepth { get; set; } = 5f;
    }
}
