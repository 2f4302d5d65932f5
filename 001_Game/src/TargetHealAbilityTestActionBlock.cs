using System;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("TargetHealAbilityTest", "Behaviour Tree/Actions")]
    /// <summary>
    /// An "Action" Action Block which checks if there's a healing ability within range that heals a target with health percentage lower than an inputted percentage.
    /// </summary>
    public class TargetHealAbilityTestActionBlock : AttackDecisionActionBlock
    {
        /// <summary>
        /// Gets or sets the health percent threshold. Cannot support negative numbers, obviously.
        /// </summary>
        /// <value>The health percent threshold.</value>
        [BlockParameter]
        public float HealthPercentThreshold { get; set; }

        /// <summary>
        /// Gets or sets the ability that meets the healing criteria, if any..
        /// </summary>
        /// <value>The ability.</value>
        [BlockResult]
        public AbilityComponent Ability { get; set; }

        /// <summary>
        /// Gets or sets the target that meets the healing criteria, if any.
        /// </summary>
        /// <value>The target.</value>
        [BlockResult]
        public MinifigAPController Target { get; set; }

        /// <summary>
        /// Always fails.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="context">Context.</param>
        /// <param name="result">Result.</param>
        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            // Ability and Target are never set, and these results are not marked
            // ForceApplyOnFailure, so neither is written.
            return BehaviorTreeFlowResult.Failure;
        }
    }
}
