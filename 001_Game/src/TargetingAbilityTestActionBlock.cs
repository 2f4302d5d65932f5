/*
 * Behaviour-tree block that accepts the first targeting-tagged valid ability with no condition,
 * since Execute is given true, and fails only when no such ability exists.
 */
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game {
	[SequenceBlock("TargetingAbilityTest", "Behaviour Tree/Actions")]
	public class TargetingAbilityTestActionBlock : AbilityDecisionActionBlock {
		#region SequenceBlock

		protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            var ability = attackContext.ValidAbilities.WithAbilityTag(AbilityTags.Targeting).FirstOrDefault();
            return Execute(attackContext, ability, true);
        }
		#endregion
	}
}
