/*
 * Empty sealed cheat tab registered as "Cheats/Tabs/Online", with no added members.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/Tabs/Online", false)]
    public sealed class CheatTabOnline : CheatTab
    {
        public CheatTabOnline() : base()
        {
        }
    }
}
