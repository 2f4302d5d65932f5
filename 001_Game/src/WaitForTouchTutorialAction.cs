/*
 * Ends the tutorial step on the first touch release anywhere, because the base accepts every
 * touch.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/WaitForTouchTutorialAction", false)]
    public class WaitForTouchTutorialAction : ForceClickBase
    {
        protected override void OnTouchEnd(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs args)
        {
            // The base calls TryComplete right after this returns.
            TaskCompleted = true;
        }
    }
}
