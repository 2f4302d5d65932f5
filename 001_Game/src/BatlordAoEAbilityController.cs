/*
 * Plays the caster's main animation and then completes, as one task sequence. Meanwhile a
 * subscription to animation events applies the ability's effects whenever a non-flair action event
 * fires. Completion unsubscribes and reports the user through OnSequenceComplete.
 */
using System;
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Custom Ability/BatlordAoEAbilityController", false)]
    public class BatlordAoEAbilityController : ActionPhaseAbilityController, IMinifigAnimationListener
    {
        public override void Play()
        {
            var act = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            if (act != null)
            {
                CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Subscribe(this);
            }

            var onHitPositionTaskCtrls = new System.Collections.Generic.List<GameTask>();

            // With no main animation name, the sequence holds only the completion task, so the
            // ability completes without animating.
            if (MainAnimationName != null)
            {
                onHitPositionTaskCtrls.Add(new AnimateMinifigTask(CurrentMinifig.GameObject, MainAnimationName));
            }

            onHitPositionTaskCtrls.Add(new GenericGameTask(() => OnComplete()));
            GameTaskUtils.RunInSequence(onHitPositionTaskCtrls);
        }


        /// <summary>
        /// Called when an animation event is triggered.
        /// </summary>
        /// <param name="attachPoint">Attach point name</param>
        /// <param name="nodeName">Node name</param>
        /// <param name="isFlair">True if this is a flair bullet</param>
        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            // Flair events are ignored, so only non-flair action events apply the effects.
            if (!isFlair)
            {
                TakeEffects("");
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            // Null-conditional calls are used here, so completion still works if the component or
            // the callback is missing.
            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>()?.Unsubscribe(this);

            OnSequenceComplete?.Invoke(Report.User);
        }
    }
}
