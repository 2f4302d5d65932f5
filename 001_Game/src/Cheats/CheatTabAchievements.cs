/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Achievements"; it adds nothing to CheatTab.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Achievements", false)]
    public sealed class CheatTabAchievements : CheatTab
    {
        public CheatTabAchievements() : base()
        {
        }
    }
}
