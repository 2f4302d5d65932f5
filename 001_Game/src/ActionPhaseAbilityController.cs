/*
 * Base for components that animate an ability and apply its results. Init stores the report and
 * manager, resolves the user and main target as front-end minifigs, and sets an audio state for
 * critical hits. When the battle is not sped up, it also moves the camera according to the preset
 * for users not on the enemy team. Subclasses implement Play and call the TakeEffects methods to
 * apply each target's report and play reactions. OnComplete returns the camera and drops every
 * animation-event subscription made through SubscribeForAnimationEvents.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Ability/ActionPhaseAbilityController", false)]
    public abstract class ActionPhaseAbilityController : ActionPhaseAnimationBase, IMinifigAnimationListener
    {
        /// <summary>
        /// Chooses where Init points the camera; None leaves the camera alone.
        /// </summary>
        public enum CameraPreset
        {
            None,
            DefaultZoom,
            StationaryZoomIn,
            StationaryZoomOut,
        }

        public string MainAnimationName { get; set; } = "";
        public string AlternateAnimationName { get; set; } = "";

        public AbilityReport Report { get; private set; }

        protected MinifigAPControllerFrontEnd CurrentMinifig;
        protected MinifigAPControllerFrontEnd MainTarget;

        public CameraPreset Camera { get; set; }

        public bool CameraShake { get; set; }

        /// <summary>
        /// Tracks minifigs whose animation manager this controller is subscribed to, so each is
        /// subscribed once and all can be released together.
        /// </summary>
        private List<MinifigAPControllerFrontEnd> mAnimationEventObservables =
                new List<MinifigAPControllerFrontEnd>();

        protected ActionPhaseManager ActionPhaseMgr { get; private set; }

        protected ActionPhaseCameraDirector CameraDirector => ActionPhaseMgr.CameraDirector;

        public void Init(AbilityReport report, ActionPhaseManager actionPhaseManager)
        {
            Report = report;
            ActionPhaseMgr = actionPhaseManager;
            CurrentMinifig = Report.User as MinifigAPControllerFrontEnd;
            MainTarget = Report.MainTarget as MinifigAPControllerFrontEnd; 
            // The same audio state is set once for each critical target, and nothing is set when
            // no target is critical.
            foreach (var affectedMinifigs in report.Effects)
            {
                if (affectedMinifigs.Value.HitState == HitStateType.Critical)
                {
                    var audio = World.GetGlobalComponent<Ixtarex.VSS.AudioGlobalActorComponent>();
                    audio?.SetState("state_impact_type", "critical");
                }
            }

            // Camera moves happen only at or below the default battle speed.
            if(ActionPhaseMgr.BattleSpeed <= ActionPhaseMgr.DefaultSpeed)
            {
                if (Camera != CameraPreset.None && CurrentMinifig.TeamType != TeamId.Enemy)
                {
                    if (Camera == CameraPreset.DefaultZoom)
                    {
                        // The director moves the camera from its default position toward the focus
                        // point by the given distance: 1 toward the main target, 0.25 toward the
                        // user, and -0.5 away from the user. The move is ignored while another
                        // camera move is running.
                        CameraDirector.AnimateAbility(MainTarget.WorldPosition, 1f);
                    }
                    else if (Camera == CameraPreset.StationaryZoomIn)
                    {
                        CameraDirector.AnimateAbility(CurrentMinifig.WorldPosition, .25f);
                    }
                    else if (Camera == CameraPreset.StationaryZoomOut)
                    {
                        CameraDirector.AnimateAbility(CurrentMinifig.WorldPosition, -.5f);
                    }
                }
            }
        }

        protected virtual void OnComplete()
        {
            // The camera is reset under the same preset and team test as Init, but without the
            // speed check.
            if (Camera != CameraPreset.None && Report.User.TeamType != TeamId.Enemy)
            {
                CameraDirector.MoveToDefaultPosition();
            }

            UnsubscribeFromAllAnimationEvents();
        }

        /// <summary>
        /// Minifigs without an ActionAnimationManagerComponent are skipped and not tracked.
        /// </summary>
        protected void SubscribeForAnimationEvents(MinifigAPControllerFrontEnd minifig)
        {
            var actionManager = minifig.GetComponent<ActionAnimationManagerComponent>();
            if (!mAnimationEventObservables.Contains(minifig) && actionManager != null)
            {
                mAnimationEventObservables.Add(minifig);
                actionManager.Subscribe(this);
            }
        }

        protected void UnsubscribeFromAnimationEvents(MinifigAPControllerFrontEnd minifig)
        {
            if (mAnimationEventObservables.Contains(minifig))
            {
                mAnimationEventObservables.Remove(minifig);
                minifig.GetComponent<ActionAnimationManagerComponent>()?.Unsubscribe(this);
            }
        }

        protected void UnsubscribeFromAllAnimationEvents()
        {
            if (mAnimationEventObservables.Any())
            {
                // Iterates over a copy because each unsubscribe removes the minifig from the list
                // being walked.
                mAnimationEventObservables.ToArray().ForEach(e => UnsubscribeFromAnimationEvents(e));
                mAnimationEventObservables.Clear();
            }
        }

        /// <summary>
        /// Applies every target's report, then shakes the camera once if CameraShake is set.
        /// </summary>
        protected virtual void TakeEffects(string vfx = "")
        {
            foreach (KeyValuePair<MinifigAPController, AbilityEffectReport> pair in Report.Effects)
            {
                TakeEffectsIndividual(pair, vfx);
            }
            if (CameraShake)
                CameraDirector.ShakeCamera();
        }

        /// <summary>
        /// Visual only: plays a hit animation and the VFX on each target with positive damage,
        /// without applying the report.
        /// </summary>
        protected virtual void TakeEffectsFlairDamage(string vfx = "")
        {
            foreach (KeyValuePair<MinifigAPController, AbilityEffectReport> pair in Report.Effects)
            {
                if(pair.Value.Damage> 0)
                {
                    (pair.Key as MinifigAPControllerFrontEnd).PlayHitAnimation(false);
                    PlayReactionVFX(pair.Key.GameObject, vfx);
                }
            }
        }

        protected virtual void TakeEffectsIndividual(KeyValuePair<MinifigAPController, AbilityEffectReport> pair, string vfx = "")
        {
            // Empty reports and destroyed objects are skipped, so they get no effects and no VFX.
            if (pair.Value.IsEmpty())
                return;

            MinifigAPController minifig = pair.Key;
            if(minifig.GameObject.Destroyed)
                return;
            
            minifig.TakeEffects(pair.Value);

            // Teammates other than the user play the heal animation, whatever the report contains.
            if (minifig.TeamType == CurrentMinifig.TeamType && minifig != CurrentMinifig)
            {
                (minifig as MinifigAPControllerFrontEnd).PlayAnimation("battle_heal", false);
            }

            PlayReactionVFX(pair.Key.GameObject, vfx);
        }

        /// <summary>
        /// An empty or null vfx name does nothing. Otherwise the effect is created from the
        /// template under the given object and gets a self-destroy component.
        /// </summary>
        protected virtual void PlayReactionVFX(GameObject gameObject, string vfx = "")
        {
            if (!string.IsNullOrEmpty(vfx))
            {
                GameObject effect = TemplateUtils.CreateObject(gameObject, vfx);
                effect.RenderLayers = "7001";
                effect.GetOrAddComponent<VFXSelfDestroyComponent>();
            }
        }
    }
}
