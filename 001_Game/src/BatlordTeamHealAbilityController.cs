/*
 * Runs a team heal. Play starts the caster's animation and a lightning VFX whose animated root is
 * bound to the caster's root as its role. When the caster's animation raises the action event, the
 * caster's own effects apply at once. At the same time, one ghost VFX per other active teammate
 * flies toward that ally, all in parallel. When every ghost move is done, the allies' effects
 * apply, the ghosts are destroyed and heal VFX appear on each ally. The caster's clipEnd removes
 * the heal VFX and completes; the lightning's own clipEnd destroys the lightning on its own.
 */
using Common;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Custom Ability/BatlordTeamHealAbilityController", false)]
    public class BatlordTeamHealAbilityController : ActionPhaseAbilityController, IMinifigAnimationListener
    {     
        [Ixtarex.Util.FileName("BatlordVFX", "*.tx")] public string BatlordVFX { get; set; }
        [Ixtarex.Util.FileName("GhostVFX", "*.tx")] public string GhostVFX { get; set; }
        [Ixtarex.Util.FileName("HealVFX", "*.tx")] public string HealVFX { get; set; }

        public const string kGhostEvent = "ActionManager_Action";
        private const string kMainCharacter = "root";

        private float mAbilityAnimLength = 0.0f;
        private GameObject mLightning;
        private GameObject mGhost;
        private GameObject mHeal;
        private GameObject mLightningParent;

        private RuntimeAnimationBinderComponent mAnimator;
        private EmbeddedAnimatorComponent mLightningComp;

        private List<GameObject> mAllHitVfx = new List<GameObject>();
        private List<GameObject> mfGhosts = new List<GameObject>();
        private List<MinifigAPController> mfAllies;

        public override void Play()
        {
            // The clip length in milliseconds is read once here; CreateGhostObjects later scales
            // it to time the ghost flights.
            mAbilityAnimLength = GetAnimationLength(MainAnimationName);
            mAnimator = CurrentMinifig.GetComponent<RuntimeAnimationBinderComponent>();
            // This handler both triggers the ghosts and ends the ability; it is removed at the
            // caster's clipEnd.
            mAnimator.EventHandlers += OnAnimationEventSpawn;

            mLightning = TemplateUtils.CreateObject(CurrentMinifig.GameObject, BatlordVFX);
            mLightning.WorldTransform = CurrentMinifig.GameObject.WorldTransform;
            // Finds the parent of the first node named root inside the VFX, searching recursively;
            // the result is null if there is none.
            mLightningParent = FindParentAnimation(mLightning);
            TakeRoles(CurrentMinifig.GameObject, mLightningParent);

            mLightningComp = mLightning.GetComponent<EmbeddedAnimatorComponent>();
            mLightningComp.EventHandlers += OnAnimationComplete;

            CurrentMinifig.PlayAnimation(MainAnimationName);
        }

        private GameObject FindParentAnimation(GameObject parent) => 
            parent.GetChildByName(kMainCharacter, true)?.Parent;
    
        /// <summary>
        /// Turns on position and rotation animation for the caster's root actor and sets a
        /// RoleComponent on the VFX's root node as that actor's Role, which links the two.
        /// </summary>
        private void TakeRoles(GameObject mf, GameObject anim)
        {
            var mfMainCharacter = mf.GetChildByName(kMainCharacter);
            mfMainCharacter.GetOrAddComponent<ActorComponent>().AnimateChildPosition = true;
            mfMainCharacter.GetOrAddComponent<ActorComponent>().AnimateChildRotation = true;
            var mfActorComp = mfMainCharacter.GetOrAddComponent<ActorComponent>();
            var animActorComp = anim.GetChildByName(kMainCharacter).GetOrAddComponent<RoleComponent>();
            mfActorComp.Role = animActorComp;
        }

        public void OnAnimationEventSpawn(object sender, AnimatorEventArgs args)
        {
            if (args.Name == kGhostEvent)
            {
                CreateGhostObjects();
            }

            else if (args.Name == "clipEnd")
            {
                mAnimator.EventHandlers -= OnAnimationEventSpawn;

                mAllHitVfx.ForEach(x => 
                {
                    x?.Destroy();
                });

                OnComplete();
            }
        }

        public void OnAnimationComplete(object sender, AnimatorEventArgs args)
        {
            if (args.Name == "clipEnd")
            {
                mLightningComp.EventHandlers -= OnAnimationComplete;
                mLightning?.Destroy();
                mLightning = null;
            }
        }

        private void CreateGhostObjects()
        {
            // For example, a 2000 ms clip at battle speed 2 becomes 1000 ms, then 1 s; Lerp from 0
            // at 0.08 gives 0.08 s, which each move task gets as its third argument.
            var animLength = mAbilityAnimLength / ActionPhaseManager.Instance.BattleSpeed;
            animLength *= 0.001f;
            float movePercentage = 0.08f;
            float movementSpeed = GameMath.Lerp(0, animLength, movePercentage);

            var taskCtrls = new List<GameTask>(); 

            var battleTeam = CurrentMinifig.IsPlayerTeam 
                ? ActionPhaseManager.Instance.PlayerTeam
                : ActionPhaseManager.Instance.EnemyTeam;

            // The caster is left out, so a caster with no active teammates creates no ghosts and
            // applies only its own effects.
            mfAllies = battleTeam.ActiveMinifigs.Where(x => x != CurrentMinifig).ToList();

            foreach (MinifigAPControllerFrontEnd minifig in mfAllies)
            {
                // mGhost is overwritten on each pass; mfGhosts keeps every ghost for
                // DestroyGhostObjects.
                mGhost = TemplateUtils.CreateObject(CurrentMinifig.GameObject, GhostVFX);
                mGhost.WorldPosition = CurrentMinifig.WorldPosition;
                var direction = Quaternion.LookRotation((mGhost.WorldPosition - minifig.WorldPosition).GetNormalized(), Vector3.Up);
                mGhost.WorldRotation = direction;
                mfGhosts.Add(mGhost);

                taskCtrls.Add(new MoveToTargetTask(mGhost, minifig.GameObject.WorldPosition, movementSpeed));
            }

            // The caster's effect applies at once, before any ghost moves; TakeEffectsAction skips
            // the user later so it is not applied twice.
            TakeEffectsUser(Report.User);
            // TakeEffectsAction runs once, after all ghost move tasks have finished.
            GameTaskUtils.RunInParallel(taskCtrls, TakeEffectsAction);
        }

        private void DestroyGhostObjects()
        {
            var taskCtrls = new List<GameTask>();

            foreach(var mghost in mfGhosts)
            {
                taskCtrls.Add(new GenericGameTask(() => mghost.Destroy()));
            }

            // Heal VFX are created only after all ghost destroy tasks have run.
            GameTaskUtils.RunInParallel(taskCtrls, CreateHealVFX);            
        }

        private void CreateHealVFX()
        {
            foreach(MinifigAPControllerFrontEnd minifig in mfAllies)
            {
                mHeal = TemplateUtils.CreateObject(minifig.GameObject, HealVFX);
                mHeal.WorldPosition = minifig.GameObject.GetChildByName(kMainCharacter).GetChildByName("cog").WorldPosition;
                // Tracked so the caster's clipEnd handler can destroy every heal VFX.
                mAllHitVfx.Add(mHeal);
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            OnSequenceComplete.Invoke(Report.User);
        }

        private float GetAnimationLength(string name)
        {
            var animator = CurrentMinifig.GetComponent<RuntimeAnimationBinderComponent>();
            var index = animator.GetClipIndex(name);
            // Also writes the field, so Play's assignment stores the same value.
            mAbilityAnimLength = animator.GetClipLength(index);
            return mAbilityAnimLength;
        }

        private void TakeEffectsUser(MinifigAPController controller)
        {
            if (Report.Effects.ContainsKey(controller))
            {
                controller.TakeEffects(Report.Effects[controller]);
            }
        }

        private void TakeEffectsAction()
        {
            foreach (var effect in Report.Effects)
            {
                if (effect.Key != Report.User) TakeEffectsIndividual(effect);
            }

            DestroyGhostObjects();
        }
    }
}
