/*
 * A sequence block that makes the minifig supplied on its Minifig parameter immune to the status
 * effect chosen in the Effect property. It hands that value to the minifig's EffectsManager and
 * then continues through Out.
 */
using Ixtarex.Sequences;
using System;

namespace Game
{
    [SequenceBlock("Apply Status Effect Immunity", "Action/Lego")]
    public class AddEffectImmunityBlock : ActionBlock
    {
        public SequenceProperty<StatusEffectType> Effect;

        Connection MinifigConnection;
        Connection OutConnection;

        public override string Text
        {
            get { return "Apply Immunity " + Effect.ToString(); }
        }

        public AddEffectImmunityBlock() : base()
        {
            AddInput("In");
            Effect = AddProperty<StatusEffectType>("Effect", true, false);
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var minifig = MinifigConnection.GetValue(context) as MinifigAPController;

            // The immediate value of Effect is used directly; the block has no branch that reads a
            // linked variable for this property.
            minifig.EffectsManager.ApplyStatusEffectImmunity(Effect.ImmediateValue);

            result.Set(OutConnection);
        }
    }
}
