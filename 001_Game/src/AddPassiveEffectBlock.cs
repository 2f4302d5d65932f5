/*
 * A sequence block that builds an ActiveEffect and applies it as a passive effect to the minifig
 * on its Minifig parameter. The effect type comes from converting the chosen AbilityEffectModifier
 * and the modified attribute comes from Stat. The amount comes from Value, which may be fed by a
 * linked variable block.
 */
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Game
{
    [SequenceBlock("Add Passive Effect", "Action/Lego")]
    public class AddPassiveEffectBlock : ActionBlock
    {
        public SequenceProperty<AbilityEffectModifier> Effect;
        public SequenceProperty<MinifigAttributeId> Stat;
        public SequenceProperty<int> Value;

        Connection MinifigConnection;
        Connection OutConnection;

        public override string Text
        {
            get { return "Apply Passive Effect " + Effect.ToString(); }
        }

        public AddPassiveEffectBlock() : base()
        {
            AddInput("In");
            Effect = AddProperty<AbilityEffectModifier>("Effect", true, false);
            Stat = AddProperty<MinifigAttributeId>("Stat", false, true);
            Value = AddProperty<int>("Value", true ,true);
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var minifig = MinifigConnection.GetValue(context) as MinifigAPController;

            var effect = new ActiveEffect();
            effect.Type = Effect.ImmediateValue.ToActiveEffectType().Value;
            // When Stat is null, the attribute falls back to MinifigAttributeId.NONE.
            effect.ModifiedAttribute = Stat?.ImmediateValue ?? MinifigAttributeId.NONE;

            // A linked variable takes priority over the typed-in value, and only the first link is
            // read. For example, with a variable holding 15 linked to Value, the effect gets 15
            // whatever the immediate value is.
            if (Value.Connection?.Links.FirstOrDefault() is Link link)
            {
                effect.Value = (int)(link.Source.Block as VariableBlock).Get(context);
            }
            else
            {
                effect.Value = Value.ImmediateValue;
            }


            minifig.EffectsManager.ApplyPassiveEffect(effect);

            result.Set(OutConnection);
        }
    }
}
