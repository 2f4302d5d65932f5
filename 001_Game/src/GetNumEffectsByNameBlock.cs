/*
 * Stores in the variable linked to NumEffects the stack amount of one status effect type, chosen
 * in the editor, on the linked minifig. Unlike the alignment-based count, the tally is left to the
 * effects manager's GetStatusEffectStackAmount. Out is signalled only when both NumEffects and
 * Minifig are linked.
 */
using Common;
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Num Status Effects By Name", "Action/Lego")]
    public class GetNumEffectsByNameBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;
        private Connection MinifigConnection;

        public SequenceProperty<StatusEffectType> GetEffectsOfType;

        public override string Text
        {
            get
            {
                // The label matches the alignment-based block's wording, with the effect type's
                // name in place of an alignment.
                return "Get Number of " + GetEffectsOfType.ImmediateValue.ToString() + " Status Effects";
            }
        }

        public GetNumEffectsByNameBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("NumEffects", typeof(int));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            GetEffectsOfType = AddProperty<StatusEffectType>("GetEffectsOfType");
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (VariableOutConnection.Connected && MinifigConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;

                int numEffects = minifig.EffectsManager.GetStatusEffectStackAmount(GetEffectsOfType.ImmediateValue);

                // Only the first link's source variable receives the amount.
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                block.Set(context, numEffects);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }
    }
}
