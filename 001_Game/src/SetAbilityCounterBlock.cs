/*
 * Sequence block that overwrites a named counter on a minifig's effects manager with a configured
 * amount, then continues through Out.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Common;
    using System;

    [SequenceBlock("Set Ability Counter Amount", "Action/Lego")]
    public class SetAbilityCounterBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection MinifigConnection;

        public SequenceProperty<string> CounterType;
        public SequenceProperty<int> Amount;

        public SetAbilityCounterBlock()
        {
            AddInput("In");

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            CounterType = AddProperty<string>("CounterName");
            Amount = AddProperty<int>("Amount");

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Unlike the increment block, this replaces the stored count. An unconnected minifig
            // or an empty counter name skips the write, but flow still continues. Amount is read
            // only from its immediate value.
            if (MinifigConnection.Connected && !string.IsNullOrEmpty(CounterType.ImmediateValue))
            {
                MinifigAPController controller = MinifigConnection.GetValue(context) as MinifigAPController;

                controller.EffectsManager.SetCounter(CounterType.ImmediateValue, Amount.ImmediateValue);
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
        }
    }
}
