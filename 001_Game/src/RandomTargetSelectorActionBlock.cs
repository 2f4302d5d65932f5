using Game.AI.Extensions;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Selects a random target for the MinifigAIComponent.
    /// </summary>
    [SequenceBlock("RandomTargetSelector", "Behaviour Tree/Actions")]
    public class RandomTargetSelectorActionBlock : AttackDecisionActionBlock
    {
        /// <summary>
        /// Gets or sets the target selected by the "RandomTargetSelector".
        /// </summary>
        /// <value>The target.</value>
        [BlockResult]
        public MinifigAPController Target { get; set; }

        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            // Always reports Success, even when RandomElement returns no target.
            Target = attackContext.AttackInput.DefenderTeam.RandomElement();

            return BehaviorTreeFlowResult.Success;
        }
    }
}
