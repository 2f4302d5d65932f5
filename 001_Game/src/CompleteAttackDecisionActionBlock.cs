using System;
using Game.AI.Extensions;
using Ixtarex.Sequences;

namespace Game
{
	[SequenceBlock("CompleteAttackDecisionActionBlock", "Behaviour Tree/Actions")]
    /// <summary>
	/// An "Action" Action Block that finishes up the AI's decision to attack.
    /// This here is an example of what not to do, because all decisions were made by just giving an inputed target and ability.
    /// The idea behind an Action Block like this is to serve as a generic solution (in this case, when the target and ability are known.)
    /// </summary>
    public class CompleteAttackDecisionActionBlock : AttackDecisionActionBlock
    {
        /// <summary>
        /// Gets or sets the target selected by the "CompleteAttackDecision" Action Block.
        /// </summary>
        /// <value>The target.</value>
        [BlockParameter(AllowImmediate = false)]
        public MinifigAPController Target { get; set; }

        /// <summary>
        /// Gets or sets the ability selected by the "CompleteAttackDecision" Action Block.
        /// </summary>
        /// <value>The ability.</value>
        [BlockParameter(AllowImmediate = false)]
        public AbilityComponent Ability { get; set; }

        protected override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result)
        {
            //Create an AIAttackDecision with the inputted ability and target.
            attackContext.AttackDecision = new AIAttackDecision { Target = Target, Ability = Ability };

            //Returns success because we've reached a conclusion.
            return BehaviorTreeFlowResult.Success;
        }
    }
}
