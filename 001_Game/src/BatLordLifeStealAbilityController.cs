/*
 * Fires a projectile from a prop on the caster out to the main target and back again. Play
 * subscribes to animation events and turns the caster toward the target. The action event spawns
 * the projectile and fires it at once. Each finished move advances a two-state machine. At the end
 * of the outbound leg, effects go to every minifig except the caster, the return leg starts and
 * hit VFX are added. At the end of the return leg, the caster's own effects apply, the projectile
 * is destroyed and a return animation plays. That animation's clipEnd calls OnComplete.
 */
using Common;
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Custom Ability/BatLordLifeStealAbilityController", false)]
    public class BatLordLifeStealAbilityController : ActionPhaseAbilityController, IMinifigAnimationListener
    {
        public enum HitPointType
        {
            Root,
            Cog
        }

        /// <summary>
        /// Chooses the node on the target where GetHitNode places the hit VFX; the default is the
        /// cog under root.
        /// </summary>
        public HitPointType HitPoint { get; set; } = HitPointType.Cog;
        [Ixtarex.Util.FileNameAttribute("Projectile VFX", "*.tx")]
        public string ProjectileVFX { get; set; }

        [Ixtarex.Util.FileNameAttribute("HitVFX", "*.tx")] 
        public string HitVFX { get; set; }

        [Ixtarex.Util.FileNameAttribute("OtherVFX", "*.tx")] 
        public string OtherVFX { get; set; }

        public string ReturnAnimationName { get; set; } = "";

        /// <summary>
        /// Read by MoveToTargetTask_Finished to tell the end of the outbound leg from the end of
        /// the return leg.
        /// </summary>
        private ProjectileState State;
        private GameObject mProjectile;
        private GameObject mMuzzleFlash;
        private MoveToTargetTask moveToTargetTask;
        private RuntimeAnimationBinderComponent Anim;

        /// <summary>
        /// Recorded at spawn time; it is the start point of the outbound leg and the destination of
        /// the return leg.
        /// </summary>
        private Vector3 ProjectileSpawnPosition;

        private enum ProjectileState
        {
            Firing,
            Returning
        }

        public override void Play()
        {
            var act = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            if (act != null)
            {
                act.Subscribe(this);
            }

            var dir = (MainTarget.GameObject.WorldPosition - CurrentMinifig.GameObject.WorldPosition).GetNormalized();
            var endRotation = Quaternion.LookRotation(dir, Vector3.Up);
            CurrentMinifig.GameObject.WorldRotation = endRotation;
            CurrentMinifig.PlayAnimation(MainAnimationName);
            
            // Stats bars are hidden only when a camera preset is used; OnComplete shows them again
            // under the same condition.
            if (Camera != CameraPreset.None)
            {
                ActionPhaseManager.Instance.SetMinifigStatsBarsVisible(false);
            }
        }

        // IMinifigAnimationListener
        public void OnAnimationEventSpawn(string attachPoint, string nodeName, bool isFlair)
        {
            GameObject prop = CurrentMinifig.GetComponent<AnimationPropsManagerComponent>().GetProp(attachPoint);

            // The spawn node is searched for recursively under the prop that belongs to the
            // event's attach point.
            GameObject projSpawn = prop.GetChildByName(nodeName, true);

            // The muzzle flash stays parented to the spawn node and is destroyed only in
            // OnComplete.
            if (OtherVFX != null)
            {
                mMuzzleFlash = TemplateUtils.CreateObject(projSpawn, OtherVFX);
                if (mMuzzleFlash != null)
                {
                    mMuzzleFlash.WorldTransform = projSpawn.WorldTransform;
                }
            }

            mProjectile = TemplateUtils.CreateObject(projSpawn, ProjectileVFX);
            mProjectile.WorldTransform = projSpawn.WorldTransform;
            ProjectileSpawnPosition = mProjectile.WorldPosition;
        }

        // IMinifigAnimationListener
        public void OnAnimationEventFire(string attachPoint, string nodeName, bool isFlair)
        {
            State = ProjectileState.Firing;

            // Moves the projectile off the prop onto the caster's parent, then puts back the world
            // position recorded at spawn, so it does not follow the prop while it flies.
            mProjectile.Parent = CurrentMinifig.GameObject.Parent;
            mProjectile.WorldPosition = ProjectileSpawnPosition;

            var target = MainTarget.TargetNode;
            var moveTo = target.WorldPosition + new Vector3(0, 0.1f, 0);

            // Uses the direction from the target toward the projectile, the same rotation
            // convention as Projectile.Fire.
            mProjectile.WorldRotation = Quaternion.LookRotation((mProjectile.WorldPosition - target.WorldPosition).GetNormalized(), Vector3.Up);

            CurrentMinifig.PlayAnimation(AlternateAnimationName);
            FireBat(moveTo, true);
        }

        private void FireBat(Vector3 end, bool enemy)
        {
            // The clip length is in milliseconds, and each leg takes 20% of it; for example, a
            // 1500 ms clip gives 1.5 s times 0.2, which is 0.3 s per leg.
            var clipLength = (mProjectile.GetComponent<EmbeddedAnimatorComponent>().CurrentClipLength / 1000.0f);
            clipLength *= 0.2f;

            var taskCtrls = new List<GameTask>();

            moveToTargetTask = new MoveToTargetTask(mProjectile, end, clipLength);
            moveToTargetTask.Finished += MoveToTargetTask_Finished;
            taskCtrls.Add(moveToTargetTask);
            // Runs after the move. The enemy flag decides which side of Report.Effects
            // OnTakeEffects applies.
            taskCtrls.Add(new GenericGameTask(() => OnTakeEffects(enemy)));

            GameTaskUtils.RunInSequence(taskCtrls);
        }
        
        private void AddHitVFX(bool bEnemy)
        {
            var hitPointGameObj = GetHitNode();
            var dud = TemplateUtils.CreateObject(hitPointGameObj, HitVFX);
            dud.RenderLayers = "7001";
            dud.WorldRotation = Quaternion.Identity;
            dud.GetOrAddComponent<VFXSelfDestroyComponent>();

            // Only the outbound call passes true, so the target plays battle_hit only when the
            // projectile arrives.
            if (bEnemy)
            {
                MainTarget.PlayAnimationInterruptible("battle_hit");
            }
        }

        private GameObject GetHitNode()
        {
            var mainTarget = MainTarget.GameObject;

            switch (HitPoint)
            {
                case HitPointType.Root:
                    return mainTarget.GetChildByName("root");

                case HitPointType.Cog:
                    return mainTarget.GetChildByName("root").GetChildByName("cog");
            }
            // Reached only if HitPoint holds a value outside the two enum members.
            return mainTarget.GetChildByName("root");
        }

        public void CallOnComplete(object sender, AnimatorEventArgs args) {
            // Reacts only to clipEnd and unsubscribes before completing, so the handler cannot
            // complete the ability twice.
            if (args.Name == "clipEnd")
            {
                Anim.EventHandlers -= CallOnComplete;
                this.OnComplete();
            }
        }
      
        private void MoveToTargetTask_Finished(object sender, GameTaskEventArgs e)
        {
            // If the caster was destroyed mid-flight, nothing more happens: no return leg, no
            // cleanup and no OnComplete.
            if (CurrentMinifig.Destroyed)
            {
                return;
            }

            if (State == ProjectileState.Firing)
            {
                FireBat(ProjectileSpawnPosition, false);

                // The hit VFX is skipped when the report marks the target as dodged, but the
                // return leg still runs.
                if (Report.GetTargetReport()?.HitState != HitStateType.Dodged)
                {
                    AddHitVFX(true);
                }

                // Switched after the return leg is queued, so the next Finished call takes the
                // Returning branch.
                State = ProjectileState.Returning;
            }
            else if (State == ProjectileState.Returning)
            {
                mProjectile.Destroy();
                mProjectile = null;

                Anim = CurrentMinifig.GetComponent<RuntimeAnimationBinderComponent>();
                Anim.EventHandlers += CallOnComplete;
                CurrentMinifig.PlayAnimationInterruptible(ReturnAnimationName);
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Unsubscribe(this);
            mMuzzleFlash?.Destroy();
            mMuzzleFlash = null;
            OnSequenceComplete.Invoke(Report.User);

            if (Camera != CameraPreset.None)
            {
                ActionPhaseManager.Instance.SetMinifigStatsBarsVisible(true);
            }
        }

        private void OnTakeEffects(bool bEnemy)
        {
            foreach (var effect in Report.Effects)
            {
                var mfController = effect.Key;

                // The outbound pass applies every entry except the caster's, and the return pass
                // applies only the caster's, so when both legs finish each entry is applied once.
                if (bEnemy && mfController != CurrentMinifig)
                    mfController.TakeEffects(effect.Value);
                else if (!bEnemy && mfController == CurrentMinifig)
                    mfController.TakeEffects(effect.Value);
            }

            // Uses the non-short-circuit & operator on two bools; the camera shakes only on the
            // outbound pass when CameraShake is set.
            if (CameraShake & bEnemy)
                CameraDirector.ShakeCamera();
        }

        /// <summary>
        /// A single action event does both steps, so the spawn fields are set before firing reads
        /// them.
        /// </summary>
        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            OnAnimationEventSpawn(attachPoint, nodeName, isFlair);
            OnAnimationEventFire(attachPoint, nodeName, isFlair);
        }
    }
}
