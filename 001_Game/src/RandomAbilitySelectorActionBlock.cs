using System.Linq;
using Game.AI.Extensions;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Selects a random ability for the MinifigAIComponent.
    /// </summary>
    [SequenceBlock("RandomAbilitySelector", "Behaviour Tree/Actions")]
    public class RandomAbilitySelectorActionBlock : AttackDecisionActionBlock
    {
        /// <summary>
        /// Gets or sets the ability selected by the "RandomAbilitySelector".
        /// </summary>
        /// <value>The ability.</value>
        [BlockResult]
        public AbilityComponent Ability { get; set; }

        /// <summary>
        /// Selects a random ability.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="context">Context.</param>
        /// <param name="result">Result.</param>
        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            // While abilities are blocked, the first Low-difficulty ability is taken without
            // checking whether it is available or passive.
            if (attackContext.Attacker.EffectsManager.HasActiveEffect(AbilityEffectModifier.AbilityBlock))
            {
                Ability = attackContext.Attacker.AbilitiesComponent.Abilities.DifficultyRestriction(AIDifficulty.Low).FirstOrDefault();
            }
            else
            {
                Ability = attackContext.Attacker.AbilitiesComponent.Abilities.DiscardUnavailable().DiscardPassives().DifficultyRestriction(attackContext.AttackInput.Difficulty).RandomElement();
            }

            // If filtering leaves nothing, fall back to any ability at all, so the block still
            // returns Success.
            if (Ability == null)
            {
                Ability = attackContext.Attacker.AbilitiesComponent.Abilities.RandomElement();
            }

            return BehaviorTreeFlowResult.Success;
        }
    }
}
