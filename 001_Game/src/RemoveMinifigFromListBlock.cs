/*
 * Produces a copy of a minifig list without one given minifig and stores the copy in the variable
 * linked to the Result List parameter, leaving the input list object unchanged. All three
 * parameters must be linked; otherwise Run sets no result.
 */
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlockAttribute("Remove Minifig From List Block", "Action/Lego")]
    public class RemoveMinifigFromListBlock : ActionBlock
    {
        Connection ResultConnection;
        Connection MinifigListConnection;
        Connection MinifigConnection;
        Connection OutConnection;

        public override string Text
        {
            get { return "Result Minifig From List"; }
        }

        public RemoveMinifigFromListBlock()
            : base()
        {
            AddInput("In");
            MinifigListConnection = AddParameter("Minifig List", typeof(List<MinifigAPController>));
            MinifigConnection = AddParameter("Remove Minifig", typeof(MinifigAPController));
            // Declared as a parameter but used as an output: Run writes through its first link
            // instead of reading it.
            ResultConnection = AddParameter("Result List", typeof(List<MinifigAPController>));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigListConnection.Connected && MinifigConnection.Connected && ResultConnection.Connected)
            {
                List<MinifigAPController> list = (List<MinifigAPController>)MinifigListConnection.GetValue(context);
                // ToList builds a new list, so the input list object is not modified.
                // GetRandomMinifigBlock, by contrast, removes from its input directly.
                List<MinifigAPController> result_list = list.ToList();
                MinifigAPController minifig = (MinifigAPController)MinifigConnection.GetValue(context);
                // Only the first occurrence is removed. A minifig listed twice keeps one entry,
                // and an absent minifig leaves the copy identical to the input.
                result_list.Remove(minifig);

                // The target is the source block of the first link, taken as a VariableBlock.
                VariableBlock variable = ResultConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                variable.Set(context, result_list);
                result.Set(OutConnection, BehaviorTreeFlowResult.Success);
            }
        }
    }
}
