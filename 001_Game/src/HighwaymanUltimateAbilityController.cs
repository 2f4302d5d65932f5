/*
 * Plays an ultimate ability as a cinematic on a spawned animation object while every other minifig
 * is hidden. Play spawns the object and hides the rest of both teams. If an ultimate animation is
 * found, Play starts its first clip and queues further clips chosen from the main target's
 * negative status effects. OnSegmentComplete moves through that queue at each clip end and calls
 * OnComplete once the queue is empty. OnComplete undoes what Play changed: the animation event
 * listeners, the battle-speed subscription, the hidden minifigs and the stealth render layer.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    [Component( "Minifig/Custom Ability/HighwaymanUltimateAbilityController" )]
    public class HighwaymanUltimateAbilityController: UltimateAbilityController
    {
        /// <summary>
        /// Clip names still to play after the current one, filled by SetBonusAttacks and drained by
        /// OnSegmentComplete.
        /// </summary>
        Queue<string> QueuedAnimations = new Queue<string>();

        EmbeddedAnimatorComponent animator;

        /// <summary>
        /// Name of the clip now playing, reported through OnAnimationEnded when that clip ends.
        /// </summary>
        string currAnimationName;

        public delegate void AnimationEndedDelegate( string animation );

        public AnimationEndedDelegate OnAnimationEnded;


        GameObject ultimateAnimation;

        /// <summary>
        /// The scene is only set up when the spawned object holds an ultimate animation. Without
        /// one, it completes without a cinematic.
        /// </summary>
        public override void Play()
        {
            kMainCharacter = "root";
            Spawn();
            // Hiding happens before the branch below, so the minifigs only reappear once
            // OnComplete runs.
            HideMinifigs();

            ultimateAnimation = FindUltimateAnimation( mAnimationObject );
            if ( ultimateAnimation is object )
            {
                TakeRoles( GetAttackerTeam(), ultimateAnimation, true );
                animator = mAnimationObject.GetComponent<EmbeddedAnimatorComponent>();
                SetBonusAttacks();
                // Playback starts with the first clip in the animator's key order; the queued
                // clips are indexes into that same order.
                animator.CurrentClipName = animator.CurrentClip_Values.Keys.ElementAt( 0 );
                ( animator as BaseAnimatorComponent ).EventHandlers += OnSegmentComplete;

                currAnimationName = animator.CurrentClip_Values.Keys.ElementAt( 0 );

                // Every animator under the ultimate animation runs at the current battle speed,
                // and OnBattleSpeedChanged keeps them in step afterwards.
                var anims = ultimateAnimation.AllChildren.Select( g => g.GetComponent<EmbeddedAnimatorComponent>() ).Where( c => c is not null );
                anims.ForEach( animator => animator.TimeScale = ActionPhaseManager.Instance.BattleSpeed );

                ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;
                // For the length of the cinematic, animation events come from the spawned object's
                // animator instead of the minifig's own; OnComplete swaps them back.
                var listeners = CurrentMinifig.GameObject.GetComponents<AnimationEventListenerComponent>();
                foreach ( AnimationEventListenerComponent listener in listeners )
                {
                    listener.RegisterAnimator( mAnimationObject.GetComponent<BaseAnimatorComponent>() );
                    listener.DeregisterAnimator( CurrentMinifig.GameObject.GetComponent<BaseAnimatorComponent>() );
                }
            }
            else if ( mAnimationObject is object )
            {
                // Completed on the context, after the turn has begun animating this ability.
                World.Context.Post( x => OnComplete(), null );
                // Returning here skips the OnBattleExited subscription below.
                return;
            }

            ActionPhaseManager.Instance.OnBattleExited += OnBattleExited;
        }

        private void OnBattleSpeedChanged( object sender, float speed )
        {
            var ultimateAnimation = FindUltimateAnimation( mAnimationObject );
            var anims = ultimateAnimation.AllChildren.Select( g => g.GetComponent<EmbeddedAnimatorComponent>() )
                                         .Where( c => c is not null );

            anims.ForEach( animator => animator.TimeScale = speed );
        }


        /// <summary>
        /// Picks the clips that follow the first one. Each negative status effect on the main
        /// target adds the clip two indexes further on, stopping at the end of the list. After
        /// that, the clip one index past the last pick is added if it exists. Example with six
        /// clips: two negative effects queue clips 2, 4 and 5, and no negative effects queue only
        /// clip 1.
        /// </summary>
        private void SetBonusAttacks()
        {
            int animationIndex = 0;
            foreach ( var item in MainTarget.EffectsManager.StatusEffects )
            {
                
                // Only the first entry of each status effect group decides its alignment.
                var effect = item.Value.FirstOrDefault().Data;
                if ( effect.Alignment is StatusEffectAlignmentType.Negative )
                {
                    animationIndex += 2;
                    if ( animationIndex >= animator.CurrentClip_Values.Keys.Count )
                    {
                        break;
                    }
                    QueuedAnimations.Enqueue( animator.CurrentClip_Values.Keys.ElementAt( animationIndex ) );
                }
            }
            if ( animationIndex < animator.CurrentClip_Values.Keys.Count - 1 )
            {
                animationIndex++;
                QueuedAnimations.Enqueue( animator.CurrentClip_Values.Keys.ElementAt( animationIndex ) );
            }
        }


        /// <summary>
        /// Only "clipEnd" events count. Each one reports the clip that just ended. The handler then
        /// either restarts the animator at time 0 on the next queued clip, or, when the queue is
        /// empty, unhooks itself and completes the ability.
        /// </summary>
        private void OnSegmentComplete( object sender, AnimatorEventArgs args )
        {
            if ( args.Name == "clipEnd" )
            {
                OnAnimationEnded?.Invoke( currAnimationName );
                if ( QueuedAnimations.Count > 0 )
                {
                    var nameToPlay = QueuedAnimations.Dequeue();
                    animator.CurrentClipName = nameToPlay;
                    animator.Time = 0.0f;
                    currAnimationName = nameToPlay;
                }
                else
                {
                    ( animator as BaseAnimatorComponent ).EventHandlers -= OnSegmentComplete;
                    OnComplete();
                }
            }
        }
        protected override void OnComplete()
        {

            var listeners = CurrentMinifig.GameObject.GetComponents<AnimationEventListenerComponent>();
            foreach ( AnimationEventListenerComponent listener in listeners )
            {
                listener.DeregisterAnimator( mAnimationObject.GetComponent<BaseAnimatorComponent>() );
                listener.RegisterAnimator( CurrentMinifig.GameObject.GetComponent<BaseAnimatorComponent>() );
            }
            ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
            // Minifigs destroyed during the cinematic stay as they are.
            foreach ( MinifigAPControllerFrontEnd minifig in minifigs )
            {
                if ( !minifig.GameObject.Destroyed )
                    minifig.GameObject.Enabled = true;
            }
            // Undoes the render layer change that HideMinifigs makes for a stealthed caster.
            if ( CurrentMinifig.EffectsManager.HasActiveEffect( AbilityEffectModifier.Stealth ) )
            {
                CurrentMinifig.SetRenderLayer(1000);
            }
            base.OnComplete();
        }
        List<MinifigAPController> minifigs;


        private void HideMinifigs()
        {

            // Kept in a field so that OnComplete re-enables exactly the minifigs hidden here.
            minifigs = GetAttackerTeam().Concat( GetEnemyTeam() ).ToList();
            minifigs.Remove( (MinifigAPController)CurrentMinifig );
            foreach ( MinifigAPControllerFrontEnd minifig in minifigs )
            {
                minifig.GameObject.Enabled = false;
            }
            if ( CurrentMinifig.EffectsManager.HasActiveEffect( AbilityEffectModifier.Stealth ) )
            {
                CurrentMinifig.SetRenderLayer( 0);
            }


        }
    }
}
