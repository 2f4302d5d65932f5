/*
 * Spawns the HUD controller handed to its constructor and ends at once, so the step moves on
 * without waiting.
 */
using Game.Components.UI;
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/TutorialUnlockHud", false)]
    public class TutorialUnlockHud : TutorialAction
    {
        HudController mHud;
        public TutorialUnlockHud(HudController hud)
        {
            mHud = hud;
        }

        protected override void Create()
        {
            mHud.Spawn();
            EndAction();
        }
        public override void Destroy()
        {
        }
    }
}
