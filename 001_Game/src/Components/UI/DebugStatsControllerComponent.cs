/*
 * Forwards each engine update to its debug stats controller, which would otherwise never sample
 * its statistics.
 */
using Ixtarex.Engine;

namespace Game.Components.UI
{
    [Component("UI/Debug/StatsController", false)]
    public class DebugStatsControllerComponent : UIControllerHolderComponent<DebugStatsController>
    {
        public override void OnUpdate()
        {
            Controller.OnUpdate();
        }
    }
}
