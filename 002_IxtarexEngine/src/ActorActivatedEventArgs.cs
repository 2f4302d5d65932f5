/*
 * Carries the ActorComponent that became active, raised by the actor as a bubbling routed event
 * through its World.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine {
    public class ActorActivatedEventArgs : RoutedEventArgs
    {
        public readonly ActorComponent Actor;

        public ActorActivatedEventArgs(ActorComponent actor)
        {
            Actor = actor;
        }
    }
}
