/*
 * Carries the ActorComponent that became inactive, raised by the actor as a bubbling routed event
 * through its World.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine {
    public class ActorDeactivatedEventArgs : RoutedEventArgs
    {
        public readonly ActorComponent Actor;

        public ActorDeactivatedEventArgs(ActorComponent actor)
        {
            Actor = actor;
        }
    }
}
