/*
 * Runs a melee ability. Play subscribes to animation events, then the base movement takes the
 * minifig to its target. On arrival the attack clip plays, with optional start VFX. Each animation
 * event spawns hit VFX on the target and, when it is not a flair event, applies the ability's
 * effects. The end of the attack clip completes the ability. When a player's killing blow lands on
 * the last enemy at or below default battle speed, a slow-motion camera and audio finish is added;
 * SlowMoAtAnimationStart decides whether it starts with the clip or on a hit event.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;

namespace Game
{
    /// <summary>
    /// This component can be used to define melee ability of the minifig. This will move minifig near to the enemy and then attack.
    /// </summary>
    [Component( "Minifig/Ability/MeleeAbilityController" )]
    public class MeleeAbilityController: MovementAbilityController, IMinifigAnimationListener
    {

        #region REQUIRED_PROPERTIES

        /// <summary>
        /// VFX to play on anim start.
        /// </summary>
        [FileName( "MainVFX", "*.tx" )]
        public string MainVFX { get; set; }

        /// <summary>
        /// VFX to play on anim start.
        /// </summary>
        [FileName("StrongMainVFX", "*.tx")]
        public string StrongMainVFX { get; set; }

        /// <summary>
        /// VFX to play on anim hit frame.
        /// </summary>
        [FileName("HitVFX", "*.tx")]
        public string HitVFX { get; set; }

        /// <summary>
        /// VFX to play on anim hit frame.
        /// </summary>
        [FileName("StrongHitVFX", "*.tx")]
        public string StrongHitVFX { get; set; }

        #endregion

        /// <summary>
        /// When true, the slow-motion finish starts with the attack clip; when false, it starts on
        /// the hit event.
        /// </summary>
        public bool SlowMoAtAnimationStart { get; set; } = false;

        #region OVERRIDES

        public override void Play()
        {
            base.Play();
            var animManager = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            // The animation manager is optional; without it, this controller gets no
            // OnAnimationEventFire calls from that manager.
            if ( animManager is not null )
            {
                CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Subscribe( this );
            }

            MoveMinifig();
        }

        public virtual void MoveMinifig()
        {
            // Virtual, so a derived controller can replace how the minifig reaches its target.
            MoveToTargetPosition( null );
        }

        protected override void OnReachedTargetPosition()
        {
            PlayAttackAnimation();
        }

        private void PlayAttackAnimation()
        {
            var main = MainVFX;

            if ( !string.IsNullOrEmpty( main ) )
            {
                var vfx = TemplateUtils.CreateObject( CurrentMinifig.GameObject, main );
                vfx.GetOrAddComponent<VFXSelfDestroyComponent>();
            }
            
            CurrentMinifig.PlayAnimation( FinalAnimationName, false );
            // The end of FinalAnimationName is what completes the ability, through OnClipEnd.
            CurrentMinifig.AnimationController.OnAnimationEnded += OnClipEnd;

            if ( Deathblow )
            {
                if ( Report.User.IsPlayerTeam && SlowMoAtAnimationStart && LastEnemy && ActionPhaseManager.Instance.BattleSpeed <= ActionPhaseManager.Instance.DefaultSpeed)
                {
                    CameraDirector.ForceAnimateAbility( MainTarget.WorldPosition, 1f );
                    // Slows the battle to a 0.3 multiplier; OnClipEnd sets it back to DefaultSpeed
                    // when the clip ends.
                    ActionPhaseManager.Instance.SlowMotionMultiplier = 0.3f;
                    GameSoundManager.Instance.GlobalAudioActor.SetState( "state_battle", "st_battlestate_epic_final_move" );
                    var gac = base.World.GetGlobalComponent<Ixtarex.VSS.AudioGlobalActorComponent>();
                    gac?.SetState( "state_impact_type", "slowmotion" );
                    gac?.SetState( "state_attackspeeds", "slomo" );

                }
            }
        }

        public virtual void OnAnimationEventAction( string attachPoint, string nodeName, bool isFlair )
        {
            var hit = HitVFX;

            if ( Deathblow )
            {
                var is_player = Report.User.IsPlayerTeam;

                if ( is_player && !SlowMoAtAnimationStart && LastEnemy && ActionPhaseManager.Instance.BattleSpeed <= ActionPhaseManager.Instance.DefaultSpeed)
                {
                    CameraDirector.ForceAnimateAbility( MainTarget.WorldPosition, 1f );
                    ActionPhaseManager.Instance.SlowMotionMultiplier = 0.3f;
                    GameSoundManager.Instance.GlobalAudioActor.SetState( "state_battle", "st_battlestate_epic_final_move" );
                    var gac = base.World.GetGlobalComponent<Ixtarex.VSS.AudioGlobalActorComponent>();
                    gac?.SetState( "state_impact_type", "slowmotion" );
                    gac?.SetState( "state_attackspeeds", "slomo" );
                }

                // A killing blow uses StrongHitVFX when it is set, and HitVFX otherwise.
                hit = StrongHitVFX is not null ? StrongHitVFX : HitVFX;
            }
            else if ( Missed )
            {
                // A miss spawns no hit VFX, but non-flair events below still apply the effects.
                hit = "";
            }

            if ( !string.IsNullOrEmpty( hit ) )
            {
                // No VFX is spawned on a target whose object is already destroyed.
                if ( !MainTarget.GameObject.Destroyed )
                {
                    var vfx = TemplateUtils.CreateObject( MainTarget.TargetNode, hit, CreateOptions.None );
                    vfx.RenderLayers = "7001";
                    vfx.GetOrAddComponent<VFXSelfDestroyComponent>();
                    if ( isFlair )
                        MainTarget.PlayAnimationInterruptible( "battle_hit" );
                }
             }

            // Flair events only add VFX and a hit reaction; effects are applied only on non-flair
            // events.
            if ( !isFlair )
            {
                TakeEffects( "" );
            }
        }

        private void OnClipEnd( object sender, string clip )
        {
            // Other clips ending are ignored, and the handler stays hooked until the attack clip
            // ends.
            if ( clip == FinalAnimationName )
            {
                CurrentMinifig.AnimationController.OnAnimationEnded -= OnClipEnd;
                // If this minifig is a hero and killed final enemy then...
                if ( Report.User.IsPlayerTeam && Deathblow && LastEnemy )
                {
                    CameraDirector.MoveToDefaultPosition();
                    ActionPhaseManager.Instance.SlowMotionMultiplier = ActionPhaseManager.Instance.DefaultSpeed;
                }

                OnComplete();
            }
        }

        protected override void OnReachedOriginalPosition()
        {
            // After a killing blow, or against the last enemy, the base return handling is
            // skipped.
            if ( !Deathblow && !LastEnemy )
                base.OnReachedOriginalPosition();
        }

        #endregion

        protected override void OnComplete()
        {
            base.OnComplete();
            // Like Play, this allows the component to be absent.
            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>()?.Unsubscribe( this );
            OnSequenceComplete?.Invoke( Report.User );
        }

        public void OnAnimationEventFire( string attachPoint, string nodeName, bool isFlair )
        {
            // Entry point called by the animation manager; it forwards to the overridable handler.
            OnAnimationEventAction( attachPoint, nodeName, isFlair );
        }
    }
}
