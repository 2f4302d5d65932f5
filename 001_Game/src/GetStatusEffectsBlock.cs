/*
 * Gathers every active status effect on the linked minifig whose alignment equals the editor-set
 * GetEffectsOfType into a new list and stores it in the variable linked to Effects. It walks the
 * effects manager's StatusEffects the same way the alignment counting block does, so the list
 * length equals that block's count for the same minifig and alignment. Out is signalled only when
 * both Effects and Minifig are linked.
 */
using Common;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get All Effects", "Action/Lego")]
    public class GetStatusEffectsBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;
        private Connection MinifigConnection;
        public SequenceProperty<StatusEffectAlignmentType> GetEffectsOfType;

        public override string Text
        {
            get
            {
                return "Get All Effects of Type" + GetEffectsOfType.ImmediateValue.ToString();
            }
        }

        public GetStatusEffectsBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("Effects", typeof(List<ActiveStatusEffect>));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            GetEffectsOfType = AddProperty<StatusEffectAlignmentType>("GetEffectsOfType");
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (VariableOutConnection.Connected && MinifigConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                // A fresh list is built on each run, holding the ActiveStatusEffect objects
                // themselves, one per stack; if nothing matches it stays empty.
                List<ActiveStatusEffect> effectsToReturn = new List<ActiveStatusEffect>();
                foreach (var list in minifig.EffectsManager.StatusEffects)
                {
                    foreach (var effect in list.Value)
                    {
                        if (effect.Data.Alignment == GetEffectsOfType.ImmediateValue) { effectsToReturn.Add(effect); }
                    }
                }

                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                block.Set(context, effectsToReturn);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }
    }
}
