/*
 * Empty cheat tab registered as "Cheats/Tabs/Inventory"; unlike its siblings it is internal and
 * not sealed.
 */
using Common;
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Inventory", false)]
    class CheatTabInventory : CheatTab
    {
        public CheatTabInventory() : base()
        {
        }
    }
}
