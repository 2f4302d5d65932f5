/*
 * Calls ServerTimeManager.Update once on each of this component's updates.
 */
using Ixtarex.Engine;

namespace Game
{
    public class ServerTimeManagerUpdater : GameComponent
    {
        public override void OnUpdate()
        {
            ServerTimeManager.GetInstance().Update();
        }
    }
}
