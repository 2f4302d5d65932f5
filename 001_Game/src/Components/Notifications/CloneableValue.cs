/*
 * Wraps one value so it can be shallow-copied; a reference-type Value stays shared.
 */
using System;

namespace Game.Components.Notifications
{
    public class CloneableValue<T> : ICloneable
    {
        public T Value { get; set; }
        public object Clone() => MemberwiseClone();
    }
}
