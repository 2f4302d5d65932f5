/*
 * Finishes when the object's animator raises the "clipEnd" event.
 */
using Ixtarex.Engine;


namespace Game
{
    public class ListenToAnimationEndEventTask : ListenToAnimationEventTask
    {
        public ListenToAnimationEndEventTask(GameObject gameObject) : base(gameObject, "clipEnd") { }
    }
}
