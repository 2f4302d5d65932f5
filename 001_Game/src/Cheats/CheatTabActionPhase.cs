/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/ActionPhase"; it adds nothing to CheatTab.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/ActionPhase", false)]
    public sealed class CheatTabActionPhase : CheatTab
    {
        public CheatTabActionPhase() : base()
        {
        }
    }
}
