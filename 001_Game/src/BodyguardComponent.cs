/*
 * Redirects a single-target hit from the main target to a bodyguard and animates the result.
 * HandleBodyguard picks a guard and rolls against its bodyguard effect. On success it nudges the
 * target back and moves the guard onto the target's position. AnimateBodyguard later plays a dodge
 * or bodyguard animation, chosen from bodyguardReport, and then puts both back. State passes
 * between the two calls through the public fields. The caller must fill bodyguardMems and
 * bodyguardReport, and AnimateBodyguard relies on the mfBodyguard set by an earlier
 * HandleBodyguard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using UserInterface;

namespace Game
{
	/// <summary>
	/// Bodyguard ability.
	/// </summary>
	[Component("Action Phase/Ability/Bodyguard Component", false)]
	public class BodyguardComponent
    {
        public void HandleBodyguard(ActionPhaseTurn currentTurn, AbilityComponent ability)
        {
            if(bodyguardMems.Count() != 0 && !ability.HasTag(AbilityTags.DamageAoE))
            {                
                mainTarget = currentTurn.AbilityReport.MainTarget as MinifigAPControllerFrontEnd;
                
                // prioritize bodyguards with highest health
                double maxHealth = bodyguardMems.Max(x => x.HP);
                // Ties on HP go to the earliest member in list order.
                mfBodyguard = bodyguardMems.First(x => x.HP == maxHealth) as MinifigAPControllerFrontEnd;

                // roll for ability proc
                var value = mfBodyguard.EffectsManager.GetEffect(AbilityEffectModifier.Bodyguard);
                
                TweenTransformAction moveCharacter = mainTarget.GetComponent<TweenTransformAction>();

				// Next(100) gives 0 to 99 and the test below is inclusive, so an effect value of
				// 25 succeeds on 26 of 100 rolls.
				int rnd = ActionPhaseDataManager.Instance.Random.Next(100);

                if(rnd <= value.Value)
                {
                    // dodge animation bodyguard
                    mfBodyguardPos = mfBodyguard.mOriginalWorldTransform.Translation;
                    
                    // The target slides 0.3 units against its facing over 0.1 seconds. Without a
                    // tween component it stays put, but the guard is still moved onto it.
                    moveCharacter?.StartTween(
                        new TweenTransform(mainTarget.GameObject.WorldTransform),
                        new TweenTransform(mainTarget.GameObject.WorldTransform.Translation - mainTarget.GameObject.Front * 0.3f), 0.1f, null);
                    mfBodyguard.GameObject.WorldPosition = mainTarget.GameObject.WorldPosition; // set position to main target
                
                    mBodyguard = true;
                }
            }
        }

        public void AnimateBodyguard()
        {
            tasks = new List<GameTask>();
            if(bodyguardReport.Effects[mfBodyguard].HitState == HitStateType.Dodged)
            {
                // A fresh tasks list is started on each call, so tasks from earlier calls do not
                // run again.
                tasks.Add(new AnimateMinifigTask(mfBodyguard.GameObject, "battle_dodge", 1, false));
            }
            else
            {
                tasks.Add(new AnimateMinifigTask(mfBodyguard.GameObject, "battle_bodyguard", 1, false));
            }
            
            // The lambda reads mfBodyguard and mfBodyguardPos when the task runs, not when it is
            // queued.
            tasks.Add(new GenericGameTask(() => OnBodyguardAnimComplete(mfBodyguard, mfBodyguardPos)));
            GameTaskUtils.RunInSequence(tasks);
        }
        
        public void OnBodyguardAnimComplete(MinifigAPControllerFrontEnd minifig, Vector3 position)
        {
            mainTarget.ResetTransform();
            minifig.GameObject.WorldPosition = position;
        }
        
        public bool mBodyguard = false;
        public MinifigAPControllerFrontEnd mfBodyguard;
        public MinifigAPControllerFrontEnd mainTarget;
        public Vector3 mfBodyguardPos;

        public List<MinifigAPController> team = new List<MinifigAPController>();
        public List<MinifigAPController> bodyguardMems = new List<MinifigAPController>();
        public List<GameTask> tasks = new List<GameTask>();
        public AbilityReport bodyguardReport;
    }
}
