/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Misc"; it adds nothing to CheatTab.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Misc", false)]
    public sealed class CheatTabMisc : CheatTab
    {
        public CheatTabMisc()
            : base()
        {
        }
    }
}
