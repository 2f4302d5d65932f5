/*
 * Behaviour-tree block that offers the first area-heal ability when the attacker's team needs
 * group healing. That means one member is at or below the critical threshold, or more than one
 * member is at or below the general threshold.
 */
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game {
	[SequenceBlock("GroupHealAbilityTest", "Behaviour Tree/Actions")]
	public class GroupHealAbilityTestActionBlock : AbilityDecisionActionBlock {
	    [BlockParameter]
	    public float TeamMemberCriticalHealthThreshold { get; set; }
        [BlockParameter]
	    public float TeamMembersHealthThreshold { get; set; }

		#region SequenceBlock

        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            var existCriticalMemberHealthThreshold = attackContext.AttackInput.AttackerTeam.Where(m => m.HealthPercentage <= TeamMemberCriticalHealthThreshold).Any();
            // Example: with thresholds 20 and 50 and members at 40, 45 and 90, two members are at
            // or below 50, so this test passes.
            var existSeveralMembersHealthThreshold = attackContext.AttackInput.AttackerTeam.Where(m => m.HealthPercentage <= TeamMembersHealthThreshold).GetCount() > 1;

            var ability = attackContext.ValidAbilities.WithAbilityTag(AbilityTags.HealAoE).FirstOrDefault();
            return Execute(attackContext, ability, existCriticalMemberHealthThreshold || existSeveralMembersHealthThreshold);
        }
		#endregion
	}
}
