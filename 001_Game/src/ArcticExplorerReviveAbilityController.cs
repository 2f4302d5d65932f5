using System;
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Custom Ability/ArcticExplorerReviveAbilityController", false)]
    public class ArcticExplorerReviveAbilityController : MeleeAbilityController
    {
        GameObject RevivedMinifig;

        public override void Play()
        {
            base.Play();
        }

        /// <summary>
        /// Moves to the last effect entry with a positive revive percent; if there is none,
        /// RevivedMinifig is null and the move falls back to MainTarget.
        /// </summary>
        public override void MoveMinifig()
        {
            var targets = Report.Effects;

            RevivedMinifig = null;
            foreach (var target in targets)
            {
                if (target.Value.ReviveLifePercent > 0)
                {
                     RevivedMinifig = target.Key.GameObject;
                }
            }

            MoveToTargetPosition(RevivedMinifig);

            if (RevivedMinifig != null && !String.IsNullOrEmpty(HitVFX))
            {
                // Creating the VFX is skipped when the main target is detached from the scene.
                if (MainTarget.GameObject.Path != "unrooted") // Check is necessary because of a weird issue where you can get two characters mercilessly slaughtering each other and creating two projectiles
                {
                    var projectile = TemplateUtils.CreateObject(RevivedMinifig.Parent, HitVFX);
                    // Local position is used because the VFX shares the revived minifig's parent.
                    projectile.LocalPosition = RevivedMinifig.LocalPosition; // we're a child so we should use local
                    projectile.RenderLayers = "7001";
                    projectile.GetOrAddComponent<VFXSelfDestroyComponent>();
                }
            }
        }
        
        protected override void OnComplete()
        {
            base.OnComplete();
        }

        /// <summary>
        /// Called when an animation event is triggered.
        /// </summary>
        /// <param name="attachPoint">Attach point name</param>
        /// <param name="nodeName">Node name</param>
        /// <param name="isFlair">True if this is a flair bullet</param>
        public override void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            TakeEffects("");
        }
    }
}
