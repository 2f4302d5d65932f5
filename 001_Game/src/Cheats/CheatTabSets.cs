/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Sets"; despite its imports, it adds nothing to
 * CheatTab.
 */
using Common;
using Ixtarex.Engine;
using Game.Localization;
using UserInterface;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Sets", false)]
    public sealed class CheatTabSets : CheatTab
    {
        public CheatTabSets()
            : base()
        {
        }
    }
}
