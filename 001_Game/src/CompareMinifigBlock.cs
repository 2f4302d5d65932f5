/*
 * Routes flow to True when the two minifig parameters resolve to the same value and to False
 * otherwise. Unlike most blocks here, it makes no Connected check, so both values are read on
 * every run. Each run sets exactly one of the two outputs.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlockAttribute("Compare Minifig Block", "Action/Lego")]
    public class CompareMinifigBlock : ActionBlock
    {
        //Out connections
        Connection TrueConnection;
        Connection FalseConnection;

        //In connections
        Connection MinifigAConnection;
        Connection MinifigBConnection;

        public override string Text
        {
            get { return "Compare Minifigs"; }
        }

        public CompareMinifigBlock()
            : base()
        {
            AddInput("In");
            MinifigAConnection = AddParameter("Minifig A", typeof(MinifigAPController));
            MinifigBConnection = AddParameter("Minifig B", typeof(MinifigAPController));

            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            MinifigAPController minifigA = (MinifigAPController)MinifigAConnection.GetValue(context);
            MinifigAPController minifigB = (MinifigAPController)MinifigBConnection.GetValue(context);

            // Because == is applied to two MinifigAPController references, the result depends on
            // that type's equality: identity unless the type overloads the operator.
            if (minifigA == minifigB)
            {
                result.Set(TrueConnection, BehaviorTreeFlowResult.Success, true);
            }
            else
            {
                result.Set(FalseConnection, BehaviorTreeFlowResult.Success, true);
            }
        }
    }
}
