using System;
using System.Collections.Generic;
using Game.AI.Extensions;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// A class that contains information about an AI's attack decision. Some properties may or may not be required.
    /// </summary>
    public class AIAttackDecision
    {
        /// <summary>
        /// Gets or sets the target of the AI.
        /// </summary>
        /// <value>The target.</value>
        public MinifigAPController Target { get; set; }

        /// <summary>
        /// Gets or sets the ability the caller is about to select.
        /// </summary>
        /// <value>The ability.</value>
        public AbilityComponent Ability { get; set; }
    }

    /// <summary>
	/// A class that contains input information about the current AI and input for making decisions on how to attack. Some properties may or may not be required.
    /// </summary>
    public class AIAttackInput
    {
        /// <summary>
        /// Gets or sets the attacker team.
        /// </summary>
        /// <value>The attacker team.</value>
        public MinifigAPController[] AttackerTeam { get; set; }

        /// <summary>
        /// Gets or sets the defender team.
        /// </summary>
        /// <value>The defender team.</value>
        public MinifigAPController[] DefenderTeam { get; set; }

        /// <summary>
        /// Gets or sets the difficulty level of the attack.
        /// </summary>
        /// <value>The difficulty.</value>
        public AIDifficulty Difficulty { get; set; }
    }

    /// <summary>
    /// Provides AI control to a MinifigAPController. Currently, this component does not have any Complex script actions. Instead, it relies and behaves upon script defined Action Blocks in an Ai Sequence handled by a MinifigAIComponent's Action Flow Graph.
    /// </summary>
	[ComponentAttribute("Minifig/AI/MinifigAIComponent", false)]
    public class MinifigAIComponent : GameComponent, IAttackDecisionAIContext
    {
        /// <summary>
        /// Occurs before the script callback MakeAttackDecision and after AttackInput has been initialized.
        /// </summary>
        [Scriptable]
        public event EventHandler OnMakingAttackDecision;

        AIAttackInput mAttackInput;

        /// <summary>
        /// Gets the attack input.
        /// </summary>
        /// <value>The attack input.</value>
        AIAttackInput IAttackDecisionAIContext.AttackInput => mAttackInput;

        /// <summary>
        /// Gets the attacker.
        /// </summary>
        /// <value>The attacker.</value>
        MinifigAPController IAttackDecisionAIContext.Attacker => GetComponent<MinifigAPController>();

        AIAttackDecision mAttackDecision;

        /// <summary>
        /// Gets or sets the attack decision.
        /// </summary>
        /// <value>The attack decision.</value>
        AIAttackDecision IAttackDecisionAIContext.AttackDecision
        {
            get
            {
                return mAttackDecision;
            }
            set
            {
                mAttackDecision = value;
            }
        }

        List<AbilityComponent> mValidAbilities = new List<AbilityComponent>();

        /// <summary>
        /// Gets all the valid abilities.
        /// </summary>
        /// <value>The valid abilities.</value>
        List<AbilityComponent> IAttackDecisionAIContext.ValidAbilities
        {
            get { return mValidAbilities; }
            set { mValidAbilities = value; }
        }

        /// <summary>
        /// Called by MinifigAPController before attacking in AttackDamagedWaitAndFinishState. This triggers OnMakingAttackDecision and calls the AI Sequence's MakeAttackDecision callback. These both build upon what ever data is supplied to this function. By default, the AttackDecision consists of randomly chosen target and ability, as of right now.
        /// </summary>
        /// <returns>The attack decision.</returns>
        /// <param name="attackInput">Decision criteria.</param>
        public AIAttackDecision MakeAttackDecision(AIAttackInput attackInput)
        {
            // The input is stored before the event so handlers can read it through AttackInput.
            mAttackInput = attackInput;
            mAttackDecision = null;

            OnMakingAttackDecision?.Invoke(this, EventArgs.Empty);

            // A decision already set by a handler is returned
            // unchanged instead of a random one.
            if (mAttackDecision == null)
            {
                mAttackDecision = new AIAttackDecision()
                {
                    Target = attackInput.DefenderTeam.RandomElement(),
                    Ability = GetComponent<MinifigAPController>().AbilitiesComponent.Abilities.RandomElement()
                };
            }

            return mAttackDecision;
        }
    }
}
