/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Campaigns"; it adds nothing to CheatTab.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Campaigns", false)]
    public sealed class CheatTabCampaigns : CheatTab
    {
        public CheatTabCampaigns() : base()
        {
        }
    }
}
