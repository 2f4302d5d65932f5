/*
 * Abstract base component, registered under "Cheats/", that every cheat tab class derives from.
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [Ixtarex.Engine.Component("Cheats/", true)]
    public abstract class CheatTab : GameComponent
    {
        protected CheatTab() : base()
        {
        }
    }
}
