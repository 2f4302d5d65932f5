/*
 * Copies BattleManager's currently selected ally into the variable linked to the Minifigs
 * parameter, then signals Out. If that parameter has no link the block writes nothing and sets no
 * output.
 */
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Selected Ally", "Action/Lego")]
    public class GetSelectedAllyBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;

        public override string Text
        {
            get
            {
                return "Get Selected Ally";
            }
        }

        public GetSelectedAllyBlock()
        {
            AddInput("In");

            // The parameter holds one MinifigAPController, the type of value Run stores.
            VariableOutConnection = AddParameter("Minifigs", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (VariableOutConnection.Connected)
            {
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                // The selection is read at run time, each time the block runs.
                MinifigAPController selectedAlly = BattleManager.Instance.SelectedAlly;
                block.Set(context, selectedAlly);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }

    }
}
