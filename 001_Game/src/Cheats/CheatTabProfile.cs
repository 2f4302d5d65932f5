/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Profile"; it adds nothing to CheatTab.
 */
using Common;
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Profile", false)]
    public sealed class CheatTabProfile : CheatTab
    {
        public CheatTabProfile() : base()
        {
        }
    }
}
