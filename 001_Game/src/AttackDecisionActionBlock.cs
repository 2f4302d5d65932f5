using System;
using Game.AI.Extensions;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Action Block only runs when an AIAttackDecision is being made.
    /// </summary>
    public abstract class AttackDecisionActionBlock : BehaviorTreeActionBlock
    {
        /// <summary>
        /// To be overriden. Called when the Action Block is run while the MinifigAIComponent is making an attack decision.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="scriptContext">Script context.</param>
        /// <param name="attackContext">Attack context.</param>
        /// <param name="result">Result.</param>
        protected abstract BehaviorTreeFlowResult OnRun(Connection input, IScriptContext scriptContext, IAttackDecisionAIContext attackContext, RunResult result);

        /// <summary>
        /// Does some checks and gets the component's context if in sequence. Otherwise, returns null.
        /// </summary>
        /// <returns>The attack decision AI context.</returns>
        /// <param name="context">Context.</param>
        protected IAttackDecisionAIContext GetAttackDecisionAIContext(IScriptContext context)
        {
            IAttackDecisionAIContext attackContext = null;

            // The context must be owned by a SequenceComponent; any other owner, or a null
            // context, gives no attack context.
            SequenceComponent sequenceComponent = ((context != null ? context.GetScriptOwner() : null) as SequenceComponent);
            GameObject sequenceGameObj = (sequenceComponent != null ? sequenceComponent.GameObject : null);
            // Only an object carrying a MinifigAIComponent can supply an attack decision context.
            if ((sequenceGameObj != null) && (sequenceGameObj.GetComponent<MinifigAIComponent>() != null))
            {
                attackContext = sequenceGameObj.GetComponent<MinifigAIComponent>();
            }

            return attackContext;
        }

        /// <summary>
        /// Run the Action Block's logic and do some checks. If there's an IAttackDecisionAIContext, then run the Action Block.
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="input">Input.</param>
        /// <param name="context">Context.</param>
        /// <param name="result">Result.</param>
        public override BehaviorTreeFlowResult OnRun(Connection input, IScriptContext context, RunResult result)
        {
            IAttackDecisionAIContext attackContext = GetAttackDecisionAIContext(context);

            if (attackContext == null)
            {
                // Outside an attack decision the block fails rather than running, so subclasses
                // may assume a non-null attackContext.
                return BehaviorTreeFlowResult.Failure;
            }

            return OnRun(input, context, attackContext, result);
        }
    }
}
