using System;
using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// An "Attack" Action Block that selects an ability out of all valid abilities.
    /// </summary>
    [SequenceBlock("HighestAttackAbilitySelector", "Behaviour Tree/Actions")]
    public class HighestAttackAbilitySelectorActionBlock : AttackDecisionActionBlock
    {
        /// <summary>
        /// Gets or sets the ability selected by the "HighestAttackAbilitySelector" Action Block.
        /// </summary>
        /// <value>The ability.</value>
        [BlockResult]
        public AbilityComponent Ability { get; set; }

        /// <summary>
        /// Selects the last of the valid abilities, failing if there is none.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="context">Context.</param>
        /// <param name="result">Result.</param>
        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            // Takes the last entry in ValidAbilities, so the result depends on the list's order;
            // an empty list gives Failure.
            var ability = attackContext.ValidAbilities.LastOrDefault();
            if (ability != null)
            {
                Ability = ability;
                return BehaviorTreeFlowResult.Success;
            }

            return BehaviorTreeFlowResult.Failure;
        }

        /// <summary>
        /// Gets the absolute attack of an ability; currently always zero.
        /// </summary>
        /// <returns>The absolute attack.</returns>
        /// <param name="abilityInfo">Ability info.</param>
        /// <param name="attackContext">Attack context.</param>
        double CalculateAbsoluteAttack(AbilityComponent abilityInfo, IAttackDecisionAIContext attackContext)
        {
            // Nothing in this class calls this method.
            return 0d;
        }
    }
}
