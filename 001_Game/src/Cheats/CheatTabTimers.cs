/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Timers"; it adds nothing to its CheatTab base.
 */
using Common;
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Timers", false)]
    public sealed class CheatTabTimers : CheatTab
    {
        public CheatTabTimers()
            : base()
        {
        }
    }
}
