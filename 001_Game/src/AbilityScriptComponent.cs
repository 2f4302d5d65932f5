/*
 * Runs a scripted ability once per call and gathers what the script produces. UseAbility stores
 * the user, target and both teams on the component and creates a fresh AbilityScriptResult. It
 * then raises OnInit followed by the event matching the trigger. Script handlers on those events
 * read the stored properties and call AddEffect, AddStatEffect, AddCalculatedEffect and the
 * hit-state methods, which all write into that result. Those helpers need a prior UseAbility call,
 * since Result is null until then, and each new call replaces the previous result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using Game;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{

    [Component("Minifig/Ability/AbilityScriptComponent")]
    public class AbilityScriptComponent : GameComponent
    {
        [Scriptable]
        public int AbilityRank { get; set; } = 1;

        /// <summary>
        /// Runtime-only context, filled by UseAbility on each call and hidden from property
        /// browsing by Browsable(false).
        /// </summary>
        [Browsable(false)]
        public MinifigAPController User { get; set; }
        [Browsable(false)]
        public MinifigAPController Target { get; set; } //One Target assumption
        [Browsable(false)]
        public List<MinifigAPController> Allies { get; set; }
        [Browsable(false)]
        public List<MinifigAPController> Enemies { get; set; }

        /// <summary>
        /// Result of the call in progress: replaced at the start of each UseAbility, returned at
        /// its end, and shared by every Add and hit-state method.
        /// </summary>
        AbilityScriptResult Result;

        public AbilityScriptResult UseAbility(MinifigAPController user, MinifigAPController target, List<MinifigAPController> allies, List<MinifigAPController> enemies, AbilityTrigger trigger = AbilityTrigger.OnAbilityUsed)
        {
            // The handler is read before OnInit runs. Delegates are immutable, so handlers a
            // script attaches to the trigger event during OnInit are not part of this invocation
            // and only run on later calls.
            var eventHandler = GetEvent(trigger);
            Result = new AbilityScriptResult { User = user, Target = target };
            User = user;
            Target = target;
            Allies = allies;
            Enemies = enemies;
            // OnInit runs before the trigger event, so setup handlers already see the context
            // properties set. An event with no subscribers is null and is skipped.
            OnInit?.Invoke(this,EventArgs.Empty);
            eventHandler?.Invoke(this, EventArgs.Empty);


            return Result;
        }

        /// <summary>
        /// Maps a trigger to its scripted event. Triggers with no case here, such as OnHPChanged,
        /// fall back to OnAbilityUsed.
        /// </summary>
        private EventHandler GetEvent(AbilityTrigger trigger)
        {
            switch (trigger)
            {
                case AbilityTrigger.OnAbilityUsed:
                    return OnAbilityUsed;
                case AbilityTrigger.OnGameStart:
                    return OnGameStart;
                case AbilityTrigger.OnTakeDamage:
                    return OnTakeDamage;
                case AbilityTrigger.OnTakeCritical:
                    return OnTakeCritical;
                case AbilityTrigger.OnAllyTakeDamage:
                    return OnAllyTakeDamage;
                case AbilityTrigger.OnAttack:
                    return OnAttack;
                case AbilityTrigger.OnAttackTarget:
                    return OnAttackTarget;
                case AbilityTrigger.OnTurnStart:
                    return OnTurnStart;
                case AbilityTrigger.OnTurnEnd:
                    return OnTurnEnd;
                case AbilityTrigger.OnNewNegativeEffect:
                    return OnNewNegativeEffect;
                case AbilityTrigger.OnNewPositiveEffect:
                    return OnNewPositiveEffect;
                case AbilityTrigger.OnNewNeutralEffect:
                    return OnNewNeutralEffect;
                case AbilityTrigger.OnStatusEffectRemoved:
                    return OnStatusEffectRemoved;
                case AbilityTrigger.OnAllyAbilityUsed:
                    return OnAllyAbilityUsed;
                case AbilityTrigger.OnAllyAttack:
                    return OnAllyAttack;
                case AbilityTrigger.OnAllyDeath:
                    return OnAllyDeath;
                case AbilityTrigger.OnSelfDeath:
                    return OnSelfDeath;
                case AbilityTrigger.OnAllyCounter:
                    return OnAllyCounter;
                case AbilityTrigger.OnAllyAssist:
                    return OnAllyAssist;
                case AbilityTrigger.OnAllyBonusAttack:
                    return OnAllyBonusAttack;
                default:
                    return OnAbilityUsed;
            }
        }

        public void AddEffect(MinifigAPController controller,AbilityEffect effect)
        {
            //Ignore an effect without a controller
            if(controller ==null)
                return;

            // Effects are grouped per target. FindIndex matches the exact runtime type, so if a
            // target already holds an effect of the new effect's class, the two merge via Combine
            // into that first slot. For example, two effects of one class on the same enemy leave
            // a single entry. Effects whose type is exactly StatusEffect are always appended, so
            // several can stack.
            if(Result.Effects.ContainsKey(controller))
            {
                //Combine effects of the same type
                int index = Result.Effects[controller].FindIndex(e => e.GetType() == effect.GetType());
                if(index >= 0 && effect.GetType() != typeof(StatusEffect))
                {
                    Result.Effects[controller][index] = Result.Effects[controller][index].Combine(effect);
                }
                else
                {
                    Result.Effects[controller].Add(effect);
                }
            }
            else
            {
                Result.Effects.Add(controller,new List<AbilityEffect>{effect});
            }
        }

        public void AddCalculatedEffect(MinifigAPController controller,AbilityEffect effect)
        {
            //Ignore an effect without a controller
            if(controller ==null)
                return;

            // A report is created on the first calculated effect for a target, and the hit state
            // already recorded for it is copied only at this point. CalculateHitState or
            // SetHitState must therefore run before the first AddCalculatedEffect for a target for
            // the report to carry it.
            if(!Result.CalculatedEffects.ContainsKey(controller))
            {
                Result.CalculatedEffects.Add(controller,new AbilityEffectReport(User));
                if(Result.CalculatedHitStates.ContainsKey(controller))
                {
                    Result.CalculatedEffects[controller].HitState = Result.CalculatedHitStates[controller];
                }
            }

            // Every calculated effect for this target writes into the same report object, created
            // with the stored User.
            effect.CalculateReport(User,controller,Result.CalculatedEffects[controller]);
            
        }

        public AbilityEffectReport GetReportForMinifig(MinifigAPController controller)
        {
            // Returns the default value (null for a reference type) when no calculated effect has
            // been added for that minifig.
            Result.CalculatedEffects.TryGetValue(controller,out AbilityEffectReport result);
            return result;
        }
        
        public void AddStatEffect(MinifigAPController controller,AbilityEffect effect)
        {
            //Ignore an effect without a controller
            if(controller ==null)
                return;

            // Unlike AddEffect, stat effects are never merged: each call appends, so several of
            // one type are kept.
            if(Result.StatEffects.ContainsKey(controller))
            {
                Result.StatEffects[controller].Add(effect);
            }
            else
            {
                Result.StatEffects.Add(controller,new List<AbilityEffect>{effect});
            }
        }

        public HitStateType CalculateHitState(MinifigAPController controller)
        {
            HitStateType hit = AbilityProcessor.CalculateHitState(User,controller);
            // Indexer assignment overwrites any earlier hit state for this target instead of
            // throwing on a duplicate key.
            Result.CalculatedHitStates[controller] = hit;
            return hit;
        }
        public void SetHitState(MinifigAPController controller,HitStateType hit)
        {
            Result.CalculatedHitStates[controller] = hit;
        }

        #region Ability Events
        /// <summary>
        /// Events that scripts attach to. Each UseAbility raises OnInit and then exactly one of the
        /// others, chosen by GetEvent.
        /// </summary>
        [Scriptable]
        public event EventHandler OnInit;
        [Scriptable]
        public event EventHandler OnAbilityUsed;
        [Scriptable]
        public event EventHandler OnGameStart;
        [Scriptable]
        public event EventHandler OnTakeDamage;
        [Scriptable]
        public event EventHandler OnTakeCritical;
        [Scriptable]
        public event EventHandler OnAllyTakeDamage;
        [Scriptable]
        public event EventHandler OnTurnStart;
        [Scriptable]
        public event EventHandler OnTurnEnd;
        [Scriptable]
        public event EventHandler OnNewPositiveEffect;
        [Scriptable]
        public event EventHandler OnNewNegativeEffect;
        [Scriptable]
        public event EventHandler OnNewNeutralEffect;
        [Scriptable]
        public event EventHandler OnStatusEffectRemoved;
        [Scriptable]
        public event EventHandler OnAttack;
        [Scriptable]
        public event EventHandler OnAttackTarget;
        [Scriptable]
        public event EventHandler OnAllyCounter;
        [Scriptable]
        public event EventHandler OnAllyAssist;
        [Scriptable]
        public event EventHandler OnAllyBonusAttack;
        [Scriptable]
        public event EventHandler OnAllyAbilityUsed;
        [Scriptable]
        public event EventHandler OnAllyAttack;
        [Scriptable]
        public event EventHandler OnAllyDeath;
        [Scriptable]
        public event EventHandler OnSelfDeath;
        #endregion
    }
}
