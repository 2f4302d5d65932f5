/*
 * Behaviour-tree block that builds the attacker's list of valid abilities and picks one outright
 * when only one is left. With an ability-block effect active, the list holds only basic
 * non-passive abilities. Otherwise passives and unavailable abilities are dropped and the rest are
 * filtered by the input difficulty. The list stays in the context for later blocks to narrow.
 */
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game {
	[SequenceBlock("BasicAbilityTest", "Behaviour Tree/Actions")]
	public class BasicTestActionBlock : AttackDecisionActionBlock {
	    [BlockResult]
        public AbilityComponent Ability { get; set; }

		#region SequenceBlock

		protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result ) {
            if (attackContext.Attacker.EffectsManager.HasActiveEffect(AbilityEffectModifier.AbilityBlock)) {
                attackContext.ValidAbilities = attackContext.Attacker.AbilitiesComponent.Abilities
                                                            .DiscardPassives()
                                                            .BasicAbilities()
                                                            .ToList();
            } else {
                attackContext.ValidAbilities = attackContext.Attacker.AbilitiesComponent.Abilities
                                                            .DiscardPassives()
                                                            .DiscardUnavailable()
                                                            .DifficultyRestriction( attackContext.AttackInput.Difficulty )
                                                            .ToList();
            }
            // With zero or several candidates the block fails and leaves the choice to later
            // blocks.
            if (attackContext.ValidAbilities.Count == 1) {
                Ability = attackContext.ValidAbilities.FirstOrDefault();
                return BehaviorTreeFlowResult.Success;
            }
			
			return BehaviorTreeFlowResult.Failed;
        }

		#endregion
	}
}
