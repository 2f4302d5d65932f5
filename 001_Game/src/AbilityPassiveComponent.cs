/*
 * Connects a passive ability to battle events. At initialization each configured trigger
 * subscribes a handler to the owning minifig's own events, to its effects manager, or to the
 * BattleManager event for the minifig's team. Every handler funnels into OnActivate with the
 * event's controller and the trigger. OnActivate drops a few self-originated team events and hands
 * the rest to BattleManager.ProcPassive. Each Initialize call adds another set of subscriptions on
 * top of any earlier ones.
 */
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component("Minifig/Ability/AbilityPassiveComponent")]
    public class AbilityPassiveComponent : AbilityComponent
    {
        /// <summary>
        /// Triggers to listen for. An empty list subscribes nothing, and a duplicate entry
        /// subscribes twice, so the passive is processed twice per event.
        /// </summary>
        public List<AbilityTrigger> Triggers { get; set; } = new List<AbilityTrigger>();
        
        public override void Initialize(MinifigAPController minifig, bool isSetAbility = false)
        {
            base.Initialize(minifig, isSetAbility);
        
            using (var enumerator = Triggers.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // The trigger is copied into a variable declared inside the loop body, so
                    // every lambda below captures its own value. With one variable shared across
                    // iterations, all handlers would report the last trigger.
                    AbilityTrigger trigger = enumerator.Current;
                    switch (trigger)
                    {
                        case AbilityTrigger.OnGameStart:
                            // Each handler ignores the sender and forwards the event's
                            // MinifigAPController argument together with the captured trigger.
                            Minifig.OnInitialized += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnTakeDamage:
                            Minifig.OnTakeDamage += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnTakeCritical:
                            Minifig.OnTakeCritical += (s, e) => OnActivate(e, trigger); 
                            break;
                        case AbilityTrigger.OnAllyAbilityUsed:
                            // Ally triggers pick the BattleManager event of the minifig's own
                            // side: a player minifig hears player-team events and an enemy minifig
                            // hears enemy-team events.
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerTeamAbilityUsed += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyTeamAbilityUsed += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnAllyTakeDamage:
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerTeamTakeDamage += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyTeamTakeDamage += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnAttack:
                            Minifig.OnAttack += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnAttackTarget:
                            Minifig.OnAttackTarget += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnTurnStart:
                            Minifig.OnTurnStart += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnTurnEnd:
                            Minifig.OnTurnEnd += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnNewPositiveEffect:
                            Minifig.EffectsManager.OnNewPositiveEffect += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnNewNegativeEffect:
                            Minifig.EffectsManager.OnNewNegativeEffect += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnNewNeutralEffect:
                            Minifig.EffectsManager.OnNewNeutralEffect += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnStatusEffectRemoved:
                            minifig.EffectsManager.OnStatusEffectRemovedPassives += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnAllyAttack:
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerTeamAttack += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyTeamAttack += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnAllyDeath:
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerTeamDeath += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyTeamDeath += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnAllyCounter:
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerCounter += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyCounter += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnAllyAssist:
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerAssist += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyAssist += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnAllyBonusAttack:
                            if (Minifig.IsPlayerTeam)
                            {
                                BattleManager.Instance.OnPlayerBonusAttack += (s, e) => OnActivate(e, trigger);
                            }
                            else
                            {
                                BattleManager.Instance.OnEnemyBonusAttack += (s, e) => OnActivate(e, trigger);
                            }
                            break;
                        case AbilityTrigger.OnSelfDeath:
                            // OnSelfDeath and OnHPChanged listen on the minifig itself, so only
                            // this minifig's own death or HP change reaches OnActivate for them.
                            Minifig.OnMinifigKilled += (s, e) => OnActivate(e, trigger);
                            break;
                        case AbilityTrigger.OnHPChanged:
                            Minifig.OnMinifigHPChanged += (s, e) => OnActivate(e, trigger);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Single entry point for every subscribed event. Events that ValidEvent rejects are
        /// dropped. The rest go to BattleManager.ProcPassive with the owning minifig, this
        /// component, the trigger and the event's controller.
        /// </summary>
        private void OnActivate(MinifigAPController controller, AbilityTrigger trigger)
        {
            if (ValidEvent(controller, trigger))
            {
                BattleManager.Instance.ProcPassive(Minifig, this, trigger, controller);
            }
        }

        //Filters Events to make sure they happen on the appropriate enitity
        private bool ValidEvent(MinifigAPController controller, AbilityTrigger trigger)
        {
            // If a team-wide attack or damage event reports the owner itself as controller,
            // OnAllyAttack and OnAllyTakeDamage reject it, so only teammates' events count for
            // them. All other triggers, including OnAllyDeath, OnAllyCounter and
            // OnAllyAbilityUsed, pass even when the controller is the owner.
            if (trigger == AbilityTrigger.OnAllyAttack && controller == Minifig)
            {
                return false;
            }
            else if (trigger == AbilityTrigger.OnAllyTakeDamage && controller == Minifig)
            {
                return false;
            }

            return true;
        }

    }
}
