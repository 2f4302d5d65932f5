/*
 * Routes to True with a given percent chance and to False otherwise, drawing from the shared
 * generator on ActionPhaseDataManager.Instance.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlockAttribute("On Chance Block", "Action/Lego")]
    public class OnChanceBlock : ActionBlock
    {
        //Out connections
        Connection TrueConnection;
        Connection FalseConnection;

        //In connections
        Connection ChanceConnection;

        public override string Text
        {
            get { return "On Chance Block"; }
        }

        public OnChanceBlock()
            : base()
        {
            AddInput("In");
            ChanceConnection = AddParameter("Chance", typeof(int));

            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Chance must arrive as a boxed int and is read as a percentage.
            int chance = (int)ChanceConnection.GetValue(context);
         
            // Next(100) returns 0 to 99, so chance 30 passes on the 30 values 0 to 29. A chance of
            // 0 or below never passes, and 100 or above always does.
            if (ActionPhaseDataManager.Instance.Random.Next(100) < chance)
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
