/*
 * Behaviour-tree block that offers the first single-target heal ability when any member of the
 * attacker's team is at or below TeamMemberHealthThreshold. If no member qualifies, Execute
 * removes the ability from the valid list unless it is the first entry.
 */
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game {
	[SequenceBlock("HealSingleAbilityTest", "Behaviour Tree/Actions")]
	public class HealSingleTestActionBlock : AbilityDecisionActionBlock {
        [BlockParameter]
        public float TeamMemberHealthThreshold { get; set; }

		#region SequenceBlock

        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            var existMemberHealthThreshold = attackContext.AttackInput.AttackerTeam.Where(m => m.HealthPercentage <= TeamMemberHealthThreshold).Any();
            
            var ability = attackContext.ValidAbilities.WithAbilityTag(AbilityTags.HealSingle).FirstOrDefault();
            return Execute(attackContext, ability, existMemberHealthThreshold);
        }

		#endregion
	}
}
