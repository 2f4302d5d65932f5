/*
 * Sequence block that reads a named counter from a minifig's effects manager, writes it into the
 * variable block wired to its Amount parameter, and then continues through Out.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Common;
    using System;
    using System.Linq;

    [SequenceBlock("Get Ability Counter Amount", "Action/Lego")]
    public class GetAbilityCounterBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection MinifigConnection;

        private Connection VariableOutConnection;

        public SequenceProperty<string> CounterType;

        public GetAbilityCounterBlock()
        {
            AddInput("In");

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            // Amount acts as an output: the value goes to the variable block found at the source
            // end of its first link.
            VariableOutConnection = AddParameter("Amount", typeof(int));

            CounterType = AddProperty<string>("CounterName");

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // With no minifig connected or an empty counter name, nothing is read and flow still
            // continues through Out.
            if (MinifigConnection.Connected && !string.IsNullOrEmpty(CounterType.ImmediateValue))
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;

                int amt = minifig.EffectsManager.GetCounter(CounterType.ImmediateValue);

                VariableBlock temp = VariableOutConnection.Links.FirstOrDefault()?.Source.Block as VariableBlock;
                // If Amount has no link, temp is null and the value that was read is discarded.
                temp?.Set(context, amt);

                result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);

        }
    }
}
