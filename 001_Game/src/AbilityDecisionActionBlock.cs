/*
 * Shared base for ability-test blocks: a subclass finds a tagged ability and a condition, and
 * Execute either stores it as the block result and succeeds, or fails and drops it from the valid
 * list.
 */
using System.Linq;
using Ixtarex.Sequences;

namespace Game {
	public class AbilityDecisionActionBlock : AttackDecisionActionBlock {
	    [BlockResult]
        public AbilityComponent Ability { get; set; }


        protected override BehaviorTreeFlowResult OnRun ( Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result ) { return BehaviorTreeFlowResult.Failed; }

        protected virtual BehaviorTreeFlowResult Execute(IAttackDecisionAIContext attackContext, AbilityComponent ability, bool condition){
            if (ability != null) {
                if(condition){
					Ability = ability;
                    return BehaviorTreeFlowResult.Success;
                } else {
                    // The first entry is kept in the list even when its test fails.
                    if(ability != attackContext.ValidAbilities.First())
		                attackContext.ValidAbilities.Remove(ability);
                }
            }
            return BehaviorTreeFlowResult.Failed;
        }
	}
}
