/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/SetBuilding"; it adds nothing to CheatTab.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/SetBuilding", false)]
    public sealed class CheatTabSetBuilding : CheatTab
    {
        public CheatTabSetBuilding() : base()
        {
        }
    }
}
