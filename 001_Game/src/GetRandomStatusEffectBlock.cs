/*
 * Gathers the active status effects on a minifig whose data alignment equals the GetEffectsOfType
 * property and stores one of them, chosen by RandomElement, in the variable linked to the
 * StatusEffect parameter. StatusEffects is walked as key/value pairs whose values are collections
 * of effects, so effects under every key are considered. When either connection is unlinked, the
 * linked variable, if any, is set to null instead. Out fires on both paths.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlockAttribute("Get Random Effect", "Action/Lego")]
    public class GetRandomStatusEffectBlock : ActionBlock
    {
        Connection OutConnection;
        Connection VariableOutConnection;
        Connection MinifigConnection;

        public SequenceProperty<StatusEffectAlignmentType> GetEffectsOfType;

        public override string Text
        {
            get { return "Get Random effect of type " + GetEffectsOfType.ImmediateValue.ToString(); }
        }

        public GetRandomStatusEffectBlock()
            : base()
        {
            AddInput("In");
            VariableOutConnection = AddParameter("StatusEffect", typeof(ActiveStatusEffect));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            GetEffectsOfType = AddProperty<StatusEffectAlignmentType>("GetEffectsOfType");

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if(VariableOutConnection.Connected && MinifigConnection.Connected)
            {
                var minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                List<ActiveStatusEffect> effectsByFilteredAlignment = new List<ActiveStatusEffect>();
                // Outer loop over keys, inner loop over that key's effects. An effect object
                // listed under two keys is added twice.
                foreach(var keyValue in minifig.EffectsManager.StatusEffects)
                {
                    foreach(var effect in keyValue.Value)
                    {
                        // The property is read on every comparison, so an edit to it applies on
                        // the next run.
                        if (effect.Data.Alignment == GetEffectsOfType.ImmediateValue)
                            effectsByFilteredAlignment.Add(effect);
                    }
                }
                    
                VariableBlock variable = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                variable.Set(context, effectsByFilteredAlignment.RandomElement());
                result.Set(OutConnection, BehaviorTreeFlowResult.Success);
            }
            else
            {
                // This path tolerates a missing link and a source that is not a VariableBlock.
                // Clearing the variable keeps a downstream read from seeing an effect chosen on an
                // earlier run.
                var link = VariableOutConnection.Links.FirstOrDefault();
                VariableBlock variable = link != null ? link.Source.Block as VariableBlock : null;
                if (variable != null)
                    variable.Set(context, null);
                result.Set(OutConnection, BehaviorTreeFlowResult.Success);
            }
        }
    }
}
