/*
 * Defines the event data that names the game object involved in a trigger zone event, and a
 * box-shaped zone that tests positions in its own object's space.
 */
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Ixtarex.Engine
{
    public class TriggerZoneEventArgs : EventArgs
    {
        public TriggerZoneEventArgs(GameObject gameObject)
        {
            GameObject = gameObject;
        }

        public GameObject GameObject { get; private set; }
    }

    [Component("Scripting/Trigger Zone Box"), Scriptable]
    public class TriggerZoneBoxComponent : TriggerZoneComponent
    {
        public AxisBox3 Zone { get; set; }
        public TriggerZoneBoxComponent()
            : base()
        {
            Zone = AxisBox3.FromPointSize(Vector3.Zero, Vector3.One);
        }

        protected override bool IsInZone(Vector3 position)
        {
            // World positions are moved into object space, so Zone moves, turns and scales with
            // the object.
            Vector3 p = GameObject.WorldToObject(position);
            return Zone.Contains(p);
        }
    }
}
