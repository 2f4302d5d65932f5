/*
 * Writes the attacker currently held by ActionPhaseManager into the variable linked to the Minifig
 * parameter, then signals Out. If that parameter has no link, nothing is written and no output is
 * set.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Current Attacker (Passives)", "Action/Lego")]
    class GetCurrentAttackerBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;

        public override string Text
        {
            get
            {
                return "Get Current Attacker (Passives)";
            }
        }

        public GetCurrentAttackerBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (VariableOutConnection.Connected)
            {
                MinifigAPController attackingMinifig = ActionPhaseManager.Instance.Attacker;

                // Only the first link's source variable receives the attacker, and the attacker is
                // read at run time rather than stored by the block.
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                block.Set(context, attackingMinifig);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }

    }
}
