/*
 * A sequence block that builds an ActiveEffect from the Effect, Stat and Value properties. It
 * attaches that effect to the Minifig parameter's EffectsManager as a shared effect tied to the
 * status effect chosen in ParentEffect, then continues through Out.
 */
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Game
{
    [SequenceBlock("Add Shared Effect", "Action/Lego")]
    public class AddSharedEffectBlock : ActionBlock
    {
        public SequenceProperty<AbilityEffectModifier> Effect;
        public SequenceProperty<MinifigAttributeId> Stat;
        /// <summary>
        /// Names the status effect that the new effect is registered under when AddSharedEffect is
        /// called.
        /// </summary>
        public SequenceProperty<StatusEffectType> ParentEffect;
        public SequenceProperty<int> Value;

        Connection MinifigConnection;
        Connection OutConnection;

        public override string Text
        {
            get { return "Apply Shared Effect " + Effect.ToString(); }
        }

        public AddSharedEffectBlock() : base()
        {
            AddInput("In");
            Effect = AddProperty<AbilityEffectModifier>("Effect", true, false);
            Stat = AddProperty<MinifigAttributeId>("Stat", false, true);
            ParentEffect = AddProperty<StatusEffectType>("ParentEffect", true, false);
            Value = AddProperty<int>("Value", true, true);
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var minifig = MinifigConnection.GetValue(context) as MinifigAPController;

            var effect = new ActiveEffect();
            effect.Type = Effect.ImmediateValue.ToActiveEffectType().Value;
            effect.ModifiedAttribute = Stat?.ImmediateValue ?? MinifigAttributeId.NONE;

            // If a variable block is linked to Value, the first one is read in the current context
            // and cast to int. Otherwise the immediate value typed on the block is used.
            if (Value.Connection?.Links.FirstOrDefault() is Link link)
            {
                effect.Value = (int)(link.Source.Block as VariableBlock).Get(context);
            }
            else
            {
                effect.Value = Value.ImmediateValue;
            }

            minifig.EffectsManager.AddSharedEffect(effect, ParentEffect.ImmediateValue);

            result.Set(OutConnection);
        }
    }
}
