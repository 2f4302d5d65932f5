/*
 * Behaviour-tree block that offers the first self-heal ability once the attacker's own health
 * percentage is at or below HealthThreshold. Execute then accepts that ability or prunes it.
 */
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game {
	[SequenceBlock("HealSelfAbilityTest", "Behaviour Tree/Actions")]
	public class HealSelfTestActionBlock : AbilityDecisionActionBlock {
        [BlockParameter]
        public float HealthThreshold { get; set; }

		#region SequenceBlock

        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            var myHealthThreshold = attackContext.Attacker.HealthPercentage <= HealthThreshold;

            var ability = attackContext.ValidAbilities.WithAbilityTag(AbilityTags.HealSelf).FirstOrDefault();
            return Execute(attackContext, ability, myHealthThreshold);
        }
		#endregion
	}
}
