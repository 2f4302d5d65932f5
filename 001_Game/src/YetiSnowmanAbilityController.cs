/*
 * A ranged ability whose projectile turns the main target into a snowman. On impact the target
 * object is hidden, and SnowmanObject, which must be set beforehand, is moved to the target's
 * place and shown. After a 1000 wait, effects are applied and OnComplete swaps the two back.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using Common;

namespace Game
{
    [Component("Minifig/Ability/YetiSnowmanAbilityController", false)]
    public class YetiSnowmanAbilityController : RangedAbilityController, IMinifigAnimationListener
    {
        private GameObject snowmanObject;
        public GameObject SnowmanObject { get => snowmanObject; set => snowmanObject = value; }

        protected override void OnProjectileComplete(Projectile projectile)
        {
            // Let them vanish.
            mProjectiles.Remove(projectile);
            ActiveProjectiles--;

            // The hit effect plays only when the projectile hit; the snowman swap happens either
            // way.
            if (projectile.Hit)
            {
                AddHitVFX(projectile.Flair);
            }

            // Swap target minifig visibility and snowmans visibility 
            // after they hit.
            var targetGo = Report.MainTarget.GameObject;
            SnowmanObject.WorldPosition = targetGo.WorldPosition;
            targetGo.Enabled = false;
            SnowmanObject.Enabled = true;

            var sequence = new List<GameTask>();
            sequence.Add(new WaitForTimeTask(1000f));
            sequence.Add(new GenericGameTask(() => TakeEffects("")));
            sequence.Add(new GenericGameTask(() => OnComplete()));
            GameTaskUtils.RunInSequence(sequence);
        }

        void AddHitVFX(bool flair)
        {
            // AddVFX at hit node
            var hitNode = GetHitNode();
            if (hitNode == null) return;
            // Uses the first HitVFXs entry, placed at the hit node with identity rotation and left
            // to destroy itself.
            var vfx = TemplateUtils.CreateObject(CurrentMinifig.GameObject.Parent, HitVFXs[0]);
            vfx.RenderLayers = "7001";
            vfx.WorldPosition = hitNode.WorldPosition;
            vfx.WorldRotation = Quaternion.Identity;
            vfx.GetOrAddComponent<VFXSelfDestroyComponent>();
        }

        protected override void OnComplete()
        {
            Report.MainTarget.GameObject.Enabled = true;
            SnowmanObject.Enabled = false;
            base.OnComplete();
        }
    }
}
