/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Minifigs"; it adds nothing to its CheatTab
 * base.
 */
using Common;
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Minifigs", false)]
    public sealed class CheatTabMinifigs : CheatTab
    {
        public CheatTabMinifigs()
            : base()
        {
        }
    }
}
