/*
 * Reads the duration the effects manager's GetStatusEffectDuration reports for one status effect
 * type on the linked minifig and writes it to the variable linked to Duration. The type comes only
 * from the editor-set Effect property, and Out is signalled only when both Minifig and Duration
 * are linked.
 */
using Common;
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Effect Duration", "Action/Lego")]
    public class GetStatusEffectDurationBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;
        private Connection MinifigConnection;

        public SequenceProperty<StatusEffectType> Effect;

        public override string Text
        {
            get
            {
                return "Get Duration of " + Effect.ToString();
            }
        }

        public GetStatusEffectDurationBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("Duration", typeof(int));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            Effect = AddProperty<StatusEffectType>("Effect");
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Both the minifig and the Duration variable must be linked.
            if (MinifigConnection.Connected && VariableOutConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                // The value is taken as returned; no range check is applied here.
                int duration = minifig.EffectsManager.GetStatusEffectDuration(Effect.ImmediateValue);
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                // Only the first link's source variable receives the duration, and Out is
                // signalled only after it is written.
                block.Set(context, duration);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }
    }
}
