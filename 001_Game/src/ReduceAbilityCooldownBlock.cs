/*
 * Sequence block that shortens either the current or the maximum cooldown of one of a minifig's
 * abilities. GetValues resolves the amount and the ability index, preferring a linked variable
 * over the typed-in value. Run then forwards them to AbilityComponent.ReduceCooldown or
 * ReduceMaxCooldown depending on CooldownType, and continues through Out.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A Sequencing block that reduces the current or max cooldown of a minifig's ability
    /// </summary>
    [SequenceBlockAttribute("Reduce Ability Cooldown", "Action/Lego")]
    public class ReduceAbilityCooldownBlock : ActionBlock
    {
        /// <summary>
        /// Zero-based index into the minifig's AbilitiesComponent.Abilities list, so it depends on
        /// the order in which abilities were added.
        /// </summary>
        public SequenceProperty<int> AbilityId;
        public SequenceProperty<int> Value;
        public SequenceProperty<CooldownType> CooldownType;

        protected Connection OutConnection;
        protected Connection MinifigConnection;

        public override string Text
        {
            get { return "Reduce Ability " + CooldownType; }
        }

        public ReduceAbilityCooldownBlock()
        {
            AddInput("In");

            AbilityId = AddProperty<int>("AbilityId", true, false, "");
            Value = AddProperty<int>("Value", true, false, "");
            CooldownType = AddProperty<CooldownType>("CooldownType", true, false, "");

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            MinifigAPController controller = MinifigConnection.GetValue(context) as MinifigAPController;
            List<AbilityComponent> abilities = controller.AbilitiesComponent.Abilities;

            LogUtils.Assert(AbilityId.ImmediateValue < abilities.Count, "Ability id is greater than ability list count for " + controller.StoreId);

            int value;
            int ability;
            GetValues(context, out value, out ability);

            // An index at or past the end of the list leaves every cooldown untouched, but the
            // block still continues. With Value 2 and CurrentCooldown selected, a cooldown of 3
            // becomes 1.
            if(ability < abilities.Count)
            {
                // Any CooldownType other than these two cases changes nothing.
                switch(CooldownType.ImmediateValue)
                {
                    case global::Game.CooldownType.CurrentCooldown:
                        abilities[ability].ReduceCooldown(value);
                        break;
                    case global::Game.CooldownType.MaxCooldown:
                        abilities[ability].ReduceMaxCooldown(value);
                        break;
                }
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
        }

        private void GetValues(IScriptContext context, out int value, out int ability)
        {
            // For each property, the first link on its connection points at a variable block whose
            // value in this context overrides the immediate value. The cast assumes that variable
            // holds an int.
            Link link = Value.Connection?.Links.FirstOrDefault();

            if (link != null)
            {
                VariableBlock block = link.Source.Block as VariableBlock;
                value = (int)block.Get(context);
            }
            else
            {
                value = Value.ImmediateValue;
            }

            link = AbilityId.Connection?.Links.FirstOrDefault();

            if (link != null)
            {
                VariableBlock block = link.Source.Block as VariableBlock;
                ability = (int)block.Get(context);
            }
            else
            {
                ability = AbilityId.ImmediateValue;
            }
        }
    }
}
