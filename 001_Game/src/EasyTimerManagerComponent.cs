/*
 * An engine component that owns an EasyTimerManager, ticks it on every update and cancels all its
 * timers on destroy.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Manager/EasyTimerManager", false)]
    public class EasyTimerManagerComponent : ObjectHolderComponent<EasyTimerManager>
    {
		public override void OnUpdate() => base.RefObject.Update();
        protected override void OnDestroy() => base.RefObject.Destroy();
    }
}
