/*
 * Plays a ranged attack. Play turns the attacker toward the target, runs the final animation as a
 * task and hides stats bars when a camera preset is set. It also makes minifigs in the line of
 * fire dodge. Spawn events queue projectiles created at a prop node in mProjectiles, and fire
 * events launch them in spawn order; an action event does both. When a projectile lands it leaves
 * the queue, adds a hit VFX on a hit, and if it is not flair, applies effects and completes the
 * ability. Completion unsubscribes, reports the sequence done and restores the stats bars.
 * Projectile and hit VFX templates are taken round-robin from their lists.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [Component("Minifig/Ability/RangedAbilityController", false)]
    public class RangedAbilityController : AttackAbilityController, IMinifigAnimationListener
    {
        [FileName("Projectile VFXs", "*.tx")]
        public List<string> ProjectileVFXs { get; set; } = new List<string>();
        [FileName("HitVFX", "*.tx")]
        public List<string> HitVFXs { get; set; } = new List<string>();
        public HitPointType HitPoint { get; set; } = HitPointType.Cog;
        protected List<Projectile> mProjectiles = new List<Projectile>();

        [FileName("OtherVFX", "*.tx")]
        public string OtherVFX { get; set; }

        /// <summary>
        /// Only read in this class, where it is passed to each new Projectile.
        /// </summary>
        protected float yOffset { get; set; }

        /// <summary>
        /// Counts fired projectiles still in flight and also indexes the next unfired one, because
        /// fired projectiles stay ahead of it in mProjectiles until they complete and are removed.
        /// </summary>
        protected int ActiveProjectiles = 0;

        private int ProjectileIndex;
        private int HitIndex;
        public override void Play()
        {
            base.Play();

            // Starting at -1 makes the first increment pick index 0, so each Play restarts both
            // template rotations at the first entry.
            ProjectileIndex = -1;
            HitIndex = -1;

            ActionAnimationManagerComponent animationManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            if (animationManager != null)
            {
                animationManager.Subscribe(this);
            }

            Quaternion lookRotation = Quaternion.LookRotation((MainTarget.WorldPosition - CurrentMinifig.GameObject.WorldPosition).GetNormalized(), Vector3.Up);
            CurrentMinifig.GameObject.WorldRotation = lookRotation;

            List<GameTask> tasks = new List<GameTask>();
            tasks.Add(new AnimateMinifigTask(CurrentMinifig.GameObject, FinalAnimationName, 1f, false));

            GameTaskUtils.RunInSequence(tasks);

            // Hide minifig stats during camera movements
            if (Camera != CameraPreset.None)
            {
                // Restored in OnComplete under the same condition.
                ActionPhaseManager.Instance.SetMinifigStatsBarsVisible(false);
            }

            CheckCrossFireMinifigs();


      

        }

        public virtual void OnAnimationEventSpawn(string attachPoint, string nodeName, bool isFlair)
        {

            GameObject prop = CurrentMinifig.GetComponent<AnimationPropsManagerComponent>().GetProp(attachPoint);
            if (prop != null)
            {
                GameObject propInstance = prop.GetChildByName(nodeName, true);



                if (OtherVFX != null)
                {
                    GameObject VFX = TemplateUtils.CreateObject(propInstance, OtherVFX);
                    if (VFX != null)
                    {
                        VFX.RenderLayers = "7001";
                        VFX.WorldTransform = propInstance.WorldTransform;
                        VFX.GetOrAddComponent<VFXSelfDestroyComponent>();
                    }
                }


                Projectile projectileObj;

                ProjectileIndex++;
                // Round-robin: with two templates, successive spawns use 0, 1, 0. ProjectileVFXs
                // needs at least one entry for the indexing below.
                if (ProjectileIndex >= ProjectileVFXs.Count)
                    ProjectileIndex = 0;

                projectileObj = new Projectile(propInstance, ProjectileVFXs[ProjectileIndex], yOffset);

                projectileObj.GameObj.WorldTransform = propInstance.WorldTransform;

                mProjectiles.Add(projectileObj);
            }

        }

        public virtual void OnAnimationEventFire(string attachPoint, string nodeName, bool isFlair)
        {
            // A fire event with no spawned, unfired projectile does nothing.
            if (mProjectiles.Count <= ActiveProjectiles) return;

            Projectile projectileObj = mProjectiles[ActiveProjectiles];
            ActiveProjectiles++;
            projectileObj.OnMovementComplete += OnProjectileComplete;
            // Launched under the attacker's parent, with !Missed deciding whether the projectile
            // counts as a hit.
            projectileObj.Fire(CurrentMinifig.GameObject.Parent, GetHitNode(), isFlair, !Missed);

        }

        protected virtual void OnProjectileComplete(Projectile projectile)
        {
            // Removing the projectile and decrementing together keep ActiveProjectiles pointing at
            // the next unfired entry.
            mProjectiles.Remove(projectile);
            ActiveProjectiles--;
            if (projectile.Hit)
            {

                AddHitVFX(projectile.Flair);
            }

            // Flair projectiles only add hit VFX; only a non-flair one ends the ability, so
            // several flair shots followed by a final shot complete once.
            if (!projectile.Flair)
            {
                TakeEffects("");
                OnComplete();
            }
        }

        private void AddHitVFX(bool flair)
        {
            GameObject hitNode = GetHitNode();

            // Null when the target's object is destroyed, in which case no VFX is spawned.
            if (hitNode == null) return;

            HitIndex++;
            if (HitIndex >= HitVFXs.Count)
                HitIndex = 0;

            GameObject hitVFX = TemplateUtils.CreateObject(hitNode, HitVFXs[HitIndex]);
            hitVFX.RenderLayers = "7001";
            hitVFX.WorldRotation = Ixtarex.Engine.Quaternion.Identity;


            hitVFX.GetOrAddComponent<VFXSelfDestroyComponent>();
            


            // Only flair hits make the target play its hit reaction here.
            if (flair)
                MainTarget.PlayAnimationInterruptible("battle_hit");
        }

    


        private void CheckCrossFireMinifigs()
        {
            // The test line runs from user to target, raised 0.15 units so it passes through
            // bodies rather than along the floor.
            Vector3 yOff = Ixtarex.Engine.Vector3.Up * 0.15f;
            Line3 line = new Line3(Report.User.GameObject.WorldPosition + yOff, MainTarget.WorldPosition + yOff);
            var controllers = new List<MinifigAPController>(
                ActionPhaseManager.Instance.PlayerControllers.Concat<MinifigAPController>(
                    ActionPhaseManager.Instance.EnemyControllers
                )
            );
            // Minifigs from both teams are tested, so allies and enemies alike can be in the line.
            var enemies = controllers
                .Where(c => c.GameObject.Components.OfType<ITouchCollider>()
                .Any(collider => collider.TestLineHit(line))).ToList();

            // The foreach casts each controller to MinifigAPControllerFrontEnd, and an element of
            // another type would throw InvalidCastException.
            foreach (MinifigAPControllerFrontEnd minifig in enemies)
            {
                // The target, the attacker and minifigs already out of position do not dodge.
                if (minifig == MainTarget || minifig == CurrentMinifig || minifig.OutOfPosition)
                    continue;

                minifig.PlayAnimation("battle_dodge", false);
            }
        }

        protected GameObject GetHitNode()
        {
            // Callers must handle null here; AddHitVFX does.
            if (MainTarget.GameObject.Destroyed)
                return null;

            GameObject target = MainTarget.GameObject;
            switch (HitPoint)
            {
                case HitPointType.Root:
                    return target.GetChildByName("root");
                case HitPointType.Cog:
                    // Assumes the target has a child named root with a child named cog.
                    return target.GetChildByName("root").GetChildByName("cog");
                default:
                    return target.GetChildByName("root");
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            // Unsubscribing is skipped when the attacker was destroyed during the attack.
            if (!CurrentMinifig.Destroyed)
                CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Unsubscribe(this);
            OnSequenceComplete?.Invoke(Report.User);

            if (Camera != CameraPreset.None)
            {
                ActionPhaseManager.Instance.SetMinifigStatsBarsVisible(true);
            }
        }

        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            // Order matters: the spawn adds to mProjectiles before the fire reads it, so one
            // action event both creates and launches a projectile.
            OnAnimationEventSpawn(attachPoint, nodeName, isFlair);
            OnAnimationEventFire(attachPoint, nodeName, isFlair);
        }
    }
}
