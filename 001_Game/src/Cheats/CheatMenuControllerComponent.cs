/*
 * Holds a CheatMenuController through UIControllerHolderComponent, registered as "UI/Cheat Menu",
 * and adds no members of its own.
 */
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game.Cheats
{
    [KeepInHeadlessMode(false)]
    [Ixtarex.Engine.Component("UI/Cheat Menu", false)]
    public class CheatMenuControllerComponent : UIControllerHolderComponent<CheatMenuController>
    {
        public CheatMenuControllerComponent() : base()
        {
        }
    }
}
