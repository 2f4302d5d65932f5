/*
 * An engine component that forwards each frame update and its own destruction to the held
 * GameStateManager.
 */
using Ixtarex.Engine;

namespace Game
{
    public class GameStateManagerComponent : ObjectHolderComponent<GameStateManager>
    {
        public override void OnUpdate() => RefObject.Update();
        protected override void OnDestroy() => RefObject.Destroy();
    }
}
