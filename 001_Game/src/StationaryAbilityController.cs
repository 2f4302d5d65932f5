/*
 * Plays an ability where the user stays in place. The chosen animation runs as a task followed by
 * a completion callback, using the alternate animation when the hit would kill. Meanwhile an
 * optional main VFX plays at a configurable node. Completion needs two flags. The animation flag
 * is set when the task ends. The VFX flag is set when the longest VFX clip ends, when the target
 * dies, or at once when there is no MainVFX. Whichever of these arrives second calls OnComplete,
 * which resets both flags and reports the sequence done. WaitForAnimationEvent moves effect
 * application onto the animation action event, and VFXWaitsForAnimationEvent delays the VFX until
 * a non-flair action event; either one subscribes to animation events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Minifig/Ability/StationaryAbilityController", false)]
    public class StationaryAbilityController : ActionPhaseAbilityController
    {
        public enum VFXSpawnLocationType
        {
            Minifig,
            TargetMinifig,
            EffectedMinifig,
            Center,
            Team,
            EnemyTeam
        }

        public VFXSpawnLocationType VFXSpawnLocation { get; set; } = VFXSpawnLocationType.Minifig;

        /// <summary>
        /// Both flags are reset in OnComplete, so the controller can be played again.
        /// </summary>
        private GameObject mMainVfxObj;
        private bool bVfxComplete;
        private bool bAnimationComplete;

        /// <summary>
        /// The animator whose clipEnd marks the VFX stage done.
        /// </summary>
        private EmbeddedAnimatorComponent LongestAnimation;
        [FileName("MainVFX", "*.tx")]
        public string MainVFX { get; set; }

        [FileName("ReactionVFX", "*.tx")]
        public string ReactionVFX { get; set; }

        public bool WaitForAnimationEvent { get; set; } = false;

        public bool VFXWaitsForAnimationEvent { get; set; } = false;

        public override void Play()
        {
            // Animation events are only needed when they drive effects or the VFX.
            if (WaitForAnimationEvent)
            {
                var animationManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
                if (animationManager != null)
                {
                    CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Subscribe(this);
                }
            }
            if (MainVFX != null)
            {
                if (!VFXWaitsForAnimationEvent)
                {
                    PlayVFX();
                }
                else
                {
                    // Avoids a second subscription when both options are set.
                    if (!WaitForAnimationEvent)
                    {
                        var animationManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
                        if (animationManager != null)
                        {
                            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Subscribe(this);
                        }
                    }
                }
            }
            else
            {
                // No MainVFX means there is nothing to wait for on the VFX side.
                bVfxComplete = true;
            }
            string nextAnimationName = MainAnimationName;
            // The alternate animation is used only when it is set and the hit is a deathblow.
            if (!string.IsNullOrEmpty(AlternateAnimationName))
            {
                if (CheckDeathblow())
                    nextAnimationName = AlternateAnimationName;
            }

            List<GameTask> tasks = new List<GameTask>();
            // With no main animation, only the completion task runs.
            if (!string.IsNullOrEmpty(MainAnimationName))
            {
                tasks.Add(new AnimateMinifigTask(CurrentMinifig.GameObject, nextAnimationName, 1f, false));
            }

            tasks.Add(new GenericGameTask(() => OnAnimationComplete()));
            GameTaskUtils.RunInSequence(tasks);

            

        }

        private bool CheckDeathblow()
        {
            AbilityEffectReport report = null;
            // TryGetValue leaves report null when the target has no entry, so damage is 0.
            Report.Effects.TryGetValue(MainTarget, out report);
            int damage = report?.Damage ?? 0;
            double newHP = MainTarget.HP - damage;
            // Example: with HP 30 and damage 35, newHP is -5, which is a deathblow unless the
            // target has Deathproof or ReviveToken.
            if (newHP <= 0 && !MainTarget.EffectsManager.HasStatusEffect(StatusEffectType.Deathproof) && !MainTarget.EffectsManager.HasStatusEffect(StatusEffectType.ReviveToken))
            {
                return true;
            }
            else
                return false;
        }

        private void PlayVFX()
        {
            mMainVfxObj = TemplateUtils.CreateObject(GetVFXSpawnNode(), MainVFX);
            // Some VFX are based on the Minifig's position
            if (VFXSpawnLocation == VFXSpawnLocationType.EffectedMinifig)
            {
                // Uses the first effected minifig. Its local position is applied under the parent
                // node that GetVFXSpawnNode returns for this location.
                mMainVfxObj.LocalPosition = Report.Effects.Keys.First().GameObject.LocalPosition;
            }
            var animators = mMainVfxObj.AllComponents.OfType<EmbeddedAnimatorComponent>();
            float time = 0f;
            foreach (var animator in animators)
            {
                // Strict > keeps the first of equal-length clips; for lengths 1.5, 2.0 and 2.0,
                // the second animator is kept.
                if (animator.CurrentClipLength > time)
                {
                    time = animator.CurrentClipLength;
                    LongestAnimation = animator;
                }
                animator.TimeScale = ActionPhaseManager.Instance.BattleSpeed;
            }
            if (LongestAnimation != null)
            {
                LongestAnimation.EventHandlers += OnVfxComplete;
            }

            // A deathblow marks the VFX stage done at once. Otherwise the target's death is
            // watched so it can end the stage early. Removing the handler in OnTargetKilled is
            // harmless when it was never added.
            if (CheckDeathblow())
            {
                OnTargetKilled(this, MainTarget);           
            }
            else
            {
                MainTarget.OnMinifigKilled += OnTargetKilled;
            }
        }

        private void OnAnimationComplete()
        {
            bAnimationComplete = true;
            // When WaitForAnimationEvent is set, the action event has already applied effects.
            if (!WaitForAnimationEvent)
                TakeEffects(ReactionVFX);

            if (bVfxComplete)
            {
                OnComplete();
            }
        }

        private void OnTargetKilled(object sender, MinifigAPController controller)
        {
            // Detached so that a later kill no longer reaches this controller.
            controller.OnMinifigKilled -= OnTargetKilled;
            bVfxComplete = true;

            if (bAnimationComplete)
            {
                OnComplete();
            }
        }

        private void OnVfxComplete(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                // Both handlers are detached, so neither the clip nor a later death can finish the
                // stage again.
                LongestAnimation.EventHandlers -= OnVfxComplete;
                MainTarget.OnMinifigKilled -= OnTargetKilled;
                mMainVfxObj?.Destroy();
                mMainVfxObj = null;
                bVfxComplete = true;

                if (bAnimationComplete)
                {
                    OnComplete();
                }
            }
        }

        protected GameObject GetVFXSpawnNode()
        {
            switch (VFXSpawnLocation)
            {
                case VFXSpawnLocationType.Minifig:
                    return CurrentMinifig.GameObject;
                case VFXSpawnLocationType.TargetMinifig:
                    return Report.MainTarget.GameObject;
                // EffectedMinifig and Center both spawn under the minifig's parent;
                // EffectedMinifig is then repositioned in PlayVFX.
                case VFXSpawnLocationType.EffectedMinifig:
                    return CurrentMinifig.GameObject.Parent;
                case VFXSpawnLocationType.Center:
                    return CurrentMinifig.GameObject.Parent;
                case VFXSpawnLocationType.Team:
                    return CurrentMinifig.IsPlayerTeam ? ActionPhaseManager.Instance.GetAOENode(TeamId.Player) : ActionPhaseManager.Instance.GetAOENode(TeamId.Enemy);
                case VFXSpawnLocationType.EnemyTeam:
                    return CurrentMinifig.IsPlayerTeam ? ActionPhaseManager.Instance.GetAOENode(TeamId.Enemy) : ActionPhaseManager.Instance.GetAOENode(TeamId.Player);
                default:
                    return CurrentMinifig.GameObject;
            }
        }

        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            if (WaitForAnimationEvent)
            {
                // Flair events apply flair damage with the reaction VFX; non-flair events apply
                // effects without a VFX.
                if (isFlair)
                {
                    TakeEffectsFlairDamage(ReactionVFX);
                }
                else
                {
                    TakeEffects("");
                }
            }

            // Flair events never start the VFX.
            if(VFXWaitsForAnimationEvent && !isFlair)
            {
                PlayVFX();
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            // Mirrors the conditions under which Play subscribed.
            if (WaitForAnimationEvent || VFXWaitsForAnimationEvent)
            {
                var animationManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
                if (animationManager != null)
                {
                    CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Unsubscribe(this);
                }
            }

            bAnimationComplete = false;
            bVfxComplete = false;
            if (OnSequenceComplete != null)
                OnSequenceComplete(Report.User);
        }


    }
}
