/*
 * Declares an empty sealed component registered as "Cheats/Manager", marked
 * KeepInHeadlessMode(false).
 */
using Ixtarex.Engine;

namespace Game.Cheats
{
    [KeepInHeadlessMode(false)]
    [Ixtarex.Engine.Component("Cheats/Manager", false)]
    public sealed class CheatManager : GameComponent
    {
        public CheatManager() : base()
        {
        }
    }
}
