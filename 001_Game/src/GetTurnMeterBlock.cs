/*
 * Converts a minifig's CurrentCharge into a percentage of 1000 and stores it in the variable
 * linked to the TurnMeter parameter, then signals Out.
 */
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Game
{
    [SequenceBlockAttribute("Get Turn Meter", "Action/Lego")]
    public class GetTurnMeterBlock : ActionBlock
    {
        Connection OutConnection;
        Connection MinifigConnection;
        Connection VariableOutConnection;

        public override string Text
        {
            get { return "Get Turn Meter %"; }
        }

        public GetTurnMeterBlock()
            : base()
        {
            AddInput("In");
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            VariableOutConnection = AddParameter("TurnMeter", typeof(int));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // When Minifig is unlinked, no result is set at all. A missing output variable, by
            // contrast, still lets Out fire.
            if (MinifigConnection.Connected == true)
            {
                var minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                // Example: CurrentCharge 250 gives 250 / 1000 × 100 = 25. The value stays a float,
                // and a charge above 1000 yields more than 100.
                float result_percentage = ((float)minifig.CurrentCharge / 1000f) * 100.0f;
                VariableBlock variable = VariableOutConnection.Links.FirstOrDefault()?.Source.Block as VariableBlock;
                if (variable != null)
                    variable.Set(context, result_percentage);
                result.Set(OutConnection, BehaviorTreeFlowResult.Success);
            }
        }
    }
}
