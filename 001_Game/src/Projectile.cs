/*
 * Spawns a projectile VFX and flies it at a target. Fire reparents the object, puts it back at its
 * spawn point, faces it and queues moves. On a hit it flies to the target; Complete then notifies
 * OnMovementComplete and destroys the object. On a miss it aims off the target and then keeps
 * flying 5 units past, and the object is destroyed when that move finishes. A flair miss skips the
 * first leg and the completion callback.
 */
using Common;
using Ixtarex.Engine;

namespace Game
{
    public class Projectile
    {
        public delegate void MovementCompleteDelegate(Projectile projectile);
        public MovementCompleteDelegate OnMovementComplete;

        public GameObject GameObj;
        public bool Flair;
        public bool Hit;

        public string HitVFX;

        private Vector3 SpawnPosition;

        private float YOffset;

        public Projectile(GameObject parent, string template, float offset = 0.0f)
        {
            GameObj = TemplateUtils.CreateObject(parent, template);
            GameObj.RenderLayers = "7001";
            // Captured at construction; every Fire call starts the projectile back at this point.
            SpawnPosition = GameObj.WorldPosition;
            YOffset = offset;
        }

        public void Fire(GameObject parent, GameObject target, bool flair, bool hit = true)
        {
            // With no target nothing happens, and OnMovementComplete is never invoked.
            if (target == null)
            {
                return;
            }

            Flair = flair;
            Hit = hit;

            GameObj.Parent = parent;
            GameObj.WorldPosition = SpawnPosition;

            var clipLength = (GameObj.GetComponent<EmbeddedAnimatorComponent>().CurrentClipLength / 1000.0f);
            
            // The aim point is 0.1 units plus YOffset above the target.
            var moveTo = target.WorldPosition + new Vector3(0, 0.1f, 0) + (Vector3.Up * YOffset);
            GameObj.WorldRotation = Quaternion.LookRotation((GameObj.WorldPosition - moveTo).GetNormalized(), Vector3.Up);
            
            if (!Hit)
            {
                // For miss
                moveTo = moveTo + new Vector3(0, 0.1f, 0.25f); // missed projectiles shouldn't hit the enemy
            }

            float percentOfAnimToTravel = 0.2f;

            var taskCtrls = new System.Collections.Generic.List<GameTask>();

            var moveToTask = new MoveToTargetTask(GameObj, moveTo, clipLength*percentOfAnimToTravel);

            if (!Hit)
            {
                float distanceOnScreen = 5; // Distance to travel past target in meters

                if (!Flair)
                {
                    taskCtrls.Add(moveToTask);
                    taskCtrls.Add(new GenericGameTask(() => Complete()));
                }

                // Calculate time to move distanceOnScreen
                var flatDirection = (moveTo - SpawnPosition).GetNormalized();
                var position = (flatDirection * distanceOnScreen) + moveTo;
                // Seconds per unit of the first leg; for example, 0.4 s over 8 units is 0.05 s per
                // unit, so the 5-unit overshoot takes 0.25 s at the same speed.
                float duration = (clipLength * percentOfAnimToTravel) / (System.Math.Abs(moveTo.Distance(GameObj.WorldPosition))); // Seconds / Meter

                var continuedMotionTask = new MoveToTargetTask(GameObj, position, distanceOnScreen * duration);
                continuedMotionTask.Finished += MoveToTargetTask_Finished;
                taskCtrls.Add(continuedMotionTask);
            }
            else
            {
                taskCtrls.Add(moveToTask);
                taskCtrls.Add(new GenericGameTask(() => Complete()));
            }

            GameTaskUtils.RunInSequence(taskCtrls);
        }

        private void Complete()
        {
            OnMovementComplete?.Invoke(this);

            // A miss keeps the object alive here because the continued motion still moves it; its
            // own Finished handler destroys it.
            if (Hit)
            {
                GameObj.Destroy();
                GameObj = null;
            }
        }

        private void MoveToTargetTask_Finished(object sender, GameTaskEventArgs e)
        {
            GameObj.Destroy();
            GameObj = null;
        }
    }
}
