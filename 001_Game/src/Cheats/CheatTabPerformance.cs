/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Performance"; it adds nothing to CheatTab.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Performance", false)]
    public sealed class CheatTabPerformance : CheatTab
    {
        public CheatTabPerformance() : base()
        {
        }
    }
}
