/*
 * Two sequence blocks that take status effects off a minifig after a chance roll.
 * RemoveStatusEffectBlock removes one effect type and can route the roll through
 * AbilityProcessor's negative-effect check, which weighs the caster against the defender.
 * RemoveStatusEffectsBlock removes a given effect or list of effects with one plain percentage
 * roll. Both read Chance from a linked variable when one is wired, otherwise from the typed value,
 * and both continue through Out whatever the roll gives.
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
    /// A Sequencing block that removes a specific status effect from a minifig
    /// </summary>
    [SequenceBlockAttribute("Remove Specific Status Effect", "Action/Lego")]
    public class RemoveStatusEffectBlock : ActionBlock
    {
        private Connection MinifigConnection;
        private Connection OutConnection;

        public SequenceProperty<StatusEffectType> EffectType;
        public SequenceProperty<bool> bApplyGritAndSkill;
        public SequenceProperty<int> Chance;

        public override string Text
        {
            get { return "Remove Status Effect " + EffectType.ImmediateValue.ToString(); }
        }

        public RemoveStatusEffectBlock()
        {
            AddInput("In");

            EffectType = AddProperty<StatusEffectType>("EffectType");
            bApplyGritAndSkill = AddProperty<bool>("ApplyGritAndSkill");

            Chance = AddProperty<int>("Chance", true, true);

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            int chance = 100;
            // Chance comes from the variable block at the source of the first link when one is
            // wired, otherwise from the typed value.
            Link link = Chance.Connection?.Links.FirstOrDefault();
            if (link != null)
            {
                VariableBlock block = link.Source.Block as VariableBlock;
                chance = (int)block.Get(context);
            }
            else
            {
                chance = Chance.ImmediateValue;
            }

            StatusApplyType can_apply = StatusApplyType.Failed;
            // With ApplyGritAndSkill set, the roll also depends on both minifigs. The caster is
            // the User of the owner's AbilityScriptComponent, and the level gap is defender minus
            // caster, so defender level 12 against caster level 10 passes 2.
            if (bApplyGritAndSkill.ImmediateValue)
            {
                GameObject obj = context.GetScriptOwner().GetGameObject() as GameObject;
                AbilityScriptComponent asc = obj.GetComponent<AbilityScriptComponent>();

                MinifigAPController caster = asc.User;
                MinifigAPController defender = MinifigConnection.GetValue(context) as MinifigAPController;

                can_apply = AbilityProcessor.TryApplyNegativeEffect(defender.Growth.Level - caster.Growth.Level, caster, defender, chance);
            }
            else
            {
                // Without it only the percentage counts, and the boolean result is mapped onto the
                // same Applied or Failed values.
                can_apply = AbilityProcessor.TryApplyEffect(chance) ? StatusApplyType.Applied : StatusApplyType.Failed;
            }

            // Only Applied removes the effect; every other result leaves the defender unchanged.
            if (can_apply == StatusApplyType.Applied)
            {
                MinifigAPController defender = MinifigConnection.GetValue(context) as MinifigAPController;
                defender.EffectsManager.RemoveStatusEffect(EffectType.ImmediateValue);
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
        }
    }

    /// <summary>
    /// A Sequencing block that removes a list of status effects from a minifig
    /// </summary>
    [SequenceBlockAttribute("Remove Multiple Status Effects", "Action/Lego")]
    public class RemoveStatusEffectsBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection EffectsListConnection;
        private Connection MinifigConnection;

        public SequenceProperty<int> Chance;

        public override string Text
        {
            get { return "Remove All Effects"; }
        }

        public RemoveStatusEffectsBlock()
        {
            AddInput("In");

            // Accepts either one ActiveStatusEffect or a List<ActiveStatusEffect>. An int value is
            // treated as nothing to remove, and the block continues at once.
            EffectsListConnection = AddParameter("Effects", typeof(ActiveEffect));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            Chance = AddProperty<int>("Chance", true, true);

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            object raw_value = EffectsListConnection.GetValue(context);

            if(raw_value is int)
            {
                result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
                return;
            }
            else
            {
                List<ActiveStatusEffect> effectsList;

                if (raw_value is ActiveStatusEffect)
                {
                    effectsList = new List<ActiveStatusEffect>() { (ActiveStatusEffect)raw_value };
                }
                else
                { 
                    // Any value that is neither an int nor a single effect is cast directly to a
                    // list of effects.
                    effectsList = (List<ActiveStatusEffect>)raw_value;
                }
                int chance = 100;
                Link link = Chance.Connection?.Links.FirstOrDefault();
                if (link != null)
                {
                    VariableBlock block = link.Source.Block as VariableBlock;
                    chance = (int)block.Get(context);
                }
                else
                {
                    chance = Chance.ImmediateValue;
                }

                GameObject obj = context.GetScriptOwner().GetGameObject() as GameObject;
                AbilityScriptComponent asc = obj.GetComponent<AbilityScriptComponent>();

                MinifigAPController controller = (MinifigAPController)MinifigConnection.GetValue(context);

                Ixtarex.Engine.FastRandom random = new Ixtarex.Engine.FastRandom();
                double rand = random.NextFloat() * 100.0f;

                // One roll covers the whole list, so either every listed effect is removed or none
                // is. With chance 30, a roll of 12.0 removes all of them and 42.5 removes none.
                if (rand < chance)
                    effectsList.ForEach(e => controller.EffectsManager.RemoveStatusEffect(e));

                result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
            }
        }
    }
}
