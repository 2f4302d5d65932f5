using System.Collections.Generic;
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game
{
	[SequenceBlock("WeightedRandomTargetSelector", "Behaviour Tree/Actions")]
    /// <summary>
	/// Provides weighted random functionality to target selection for the MinifigAIComponent based on the MinifigAISettingsComponent.
    /// </summary>
    public class WeightedRandomTargetSelectorActionBlock : AttackDecisionActionBlock
    {
        /// <summary>
        /// Gets or sets the target selected by the "WeightedRandomTargetSelector".
        /// </summary>
        /// <value>The target.</value>
        [BlockResult]
        public MinifigAPController Target { get; set; }

        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            // Defenders that share a weight fall into one group, so the weight counts once per
            // group rather than once per character; each defender needs a
            // MinifigAISettingsComponent.
            Dictionary<float, IEnumerable<MinifigAPController>> weightedPossibleTargets = attackContext.AttackInput.DefenderTeam.
                GroupBy(m => m.GetComponent<MinifigAISettingsComponent>().AITargetWeight).
                ToDictionary(g => g.Key, g => (IEnumerable<MinifigAPController>)g);

            Target = weightedPossibleTargets.GetWeightedRandom();

            // Failure lets the tree move on when no weighted target could be chosen.
            return (Target != null) ? BehaviorTreeFlowResult.Success : BehaviorTreeFlowResult.Failure;
        }
    }
}
