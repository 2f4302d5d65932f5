/*
 * Extends the build-object ability with a projectile. A spawn event creates a projectile from
 * ProjectileTemplate at the first matching named node among the attach point's props, and a fire
 * event launches it toward the target's hit node. When it lands, the inherited HitVFX is added on
 * a hit, and a non-flair projectile applies effects and completes, which also clears the stored
 * projectile. Without a spawned projectile, a non-flair fire event falls back to the build action.
 * Build-object handling in Play and OnComplete is inherited.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
    [Component("Minifig/Ability/RangedBuildObjectAbilityController", false)]
    public class RangedBuildObjectAbilityController : BuildObjectAbilityController
    {
        [FileName("Projectile", "*.tx")]
        public string ProjectileTemplate { get; set; }
        public HitPointType HitPoint { get; set; } = HitPointType.Cog;

        private Projectile ProjectileObj;

        public void OnAnimationEventSpawn(string attachPoint, string nodeName, bool isFlair)
        {
        
            List<GameObject> propsList = CurrentMinifig.GetComponent<AnimationPropsManagerComponent>().GetProps(attachPoint);
            GameObject propInstance = null;
            // Props are searched in list order, and the loop stops at the first one with a
            // matching child. If none matches, ProjectileObj is left unchanged.
            for (int i = 0; i < propsList.Count && propInstance == null; i++)
            {
                GameObject obj = propsList[i];
                propInstance = obj.GetChildByName(nodeName, true);
            }
            if (propInstance != null)
            {
                ProjectileObj = new Projectile(propInstance, ProjectileTemplate, 0f);
                ProjectileObj.GameObj.WorldTransform = propInstance.WorldTransform;
            }
        }

        public void OnAnimationEventFire(string attachPoint, string nodeName, bool isFlair)
        {
            // A missing target report also counts as a hit, since null is not Dodged.
            bool wasTargetHit = Report.GetTargetReport()?.HitState != HitStateType.Dodged;
            // Fire uses the ProjectileObj a prior spawn event set for this move; without one the
            // move ends as a build move does: effects now, completion when the main animation
            // ends (not here, inside the listeners' loop).
            if (ProjectileObj == null)
            {
                if (!isFlair)
                    OnAnimationEventAction(attachPoint, nodeName, isFlair);
                return;
            }
            ProjectileObj.OnMovementComplete += OnProjectileComplete;
            // Launched from under the minifig's own object, and only dodged targets take a miss.
            ProjectileObj.Fire(CurrentMinifig.GameObject, GetHitNode(), isFlair, wasTargetHit);

        }

        private void OnProjectileComplete(Projectile projectile)
        {
            // Flair projectiles stop after the hit VFX; only a non-flair one applies effects and
            // ends the move.
            if (projectile.Hit) AddHitVFX(projectile.Flair);

            if (!projectile.Flair)
            {
                TakeEffects("");
                OnComplete();
            }
        }

        private GameObject GetHitNode()
        {
            // Get hit node
            GameObject target = MainTarget.GameObject;
            switch (HitPoint)
            {
                case HitPointType.Root:
                    return target.GetChildByName("root");
                case HitPointType.Cog:
                    return target.GetChildByName("root").GetChildByName("cog");
                default:
                    return target.GetChildByName("root");
            }
        }

        private void AddHitVFX(bool flair)
        {
            GameObject hitNode = GetHitNode();

            // Skips the VFX and the hit reaction when the hit node is missing or already disposed.
            if (hitNode != null && !hitNode.IsDisposed())
            {
                GameObject hitVFX = TemplateUtils.CreateObject(hitNode, HitVFX);
                if (hitVFX != null)
                {
                    hitVFX.RenderLayers = "7001";
                    hitVFX.WorldRotation = Ixtarex.Engine.Quaternion.Identity;

                    hitVFX.GetOrAddComponent<VFXSelfDestroyComponent>();
                }
                // Only flair hits play the target's hit reaction.
                if (flair)
                {
                    // Animate target being hit
                    MainTarget.PlayAnimationInterruptible("battle_hit");
                }
                
                
            }

          
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            // Cleared after the base completion, so the next move's fire event needs a fresh
            // spawn.
            ProjectileObj = null;
        }
    }
}
