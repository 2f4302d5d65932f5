/*
 * Counts the status effects on the linked minifig whose alignment matches the editor-set
 * GetEffectsOfType and writes the count to the variable linked to NumEffects. Out is signalled
 * only when both NumEffects and Minifig are linked.
 */
using Common;
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Num Status Effects", "Action/Lego")]
    public class GetNumEffectsBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;
        private Connection MinifigConnection;

        public SequenceProperty<StatusEffectAlignmentType> GetEffectsOfType;

        public override string Text
        {
            get
            {
                return "Get Number of " + GetEffectsOfType.ImmediateValue.ToString() + " Status Effects";
            }
        }

        public GetNumEffectsBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("NumEffects", typeof(int));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            GetEffectsOfType = AddProperty<StatusEffectAlignmentType>("GetEffectsOfType");
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (VariableOutConnection.Connected && MinifigConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                int numEffects = 0;
                // So if I want the number of effects total, I need to know the distinct types of effect + the number of stacks of each.
                // Because they're naively stackable.
                // Thus we get this weird way
                foreach (var list in minifig.EffectsManager.StatusEffects)
                {
                    // Each entry in a type's list is counted separately, so stacks add up: two
                    // stacks of one matching type plus one of another gives 3, while entries of
                    // other alignments add nothing.
                    foreach (var effect in list.Value)
                    {
                        // The alignment is compared against the editor value each time, never a
                        // linked variable.
                        if (effect.Data.Alignment == GetEffectsOfType.ImmediateValue) { numEffects++; }
                    }
                }

                // The count, including 0 when nothing matches, goes to the first link's source
                // variable only.
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                block.Set(context, numEffects);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }

    }
}
