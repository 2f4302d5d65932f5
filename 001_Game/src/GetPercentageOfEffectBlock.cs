/*
 * Computes a whole-number share of an effect amount, amount × Percentage / 100, stores it in the
 * variable linked to the Result parameter, and signals Out.
 */
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlockAttribute("Get Percentage of Effect", "Action/Lego")]

    public class GetPercentageOfEffectBlock : ActionBlock
    {
        Connection OutConnection;
        Connection VariableOutConnection;
        Connection AmountEffectApplied;
        Connection Percentage;


        public override string Text
        {
            get { return "Get Percentage of Effect"; }
        }

        public GetPercentageOfEffectBlock()
            : base()
        {
            AddInput("In");
            AmountEffectApplied = AddParameter("EffectAmount", typeof(int));
            Percentage = AddParameter("Percentage", typeof(int));
            VariableOutConnection = AddParameter("Result", typeof(int));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Example: Percentage 25 becomes 0.25f. With EffectAmount 10 the product is 2.5, and
            // the int cast truncates it toward zero to 2. An amount of -10 gives -2.
            float percentage = ((int)Percentage.GetValue(context) * 0.01f);
            int amount = ((int)AmountEffectApplied.GetValue(context));
            int effectResult = (int)(amount * percentage);
            // When Result has no link, the conditional access yields null: the value is computed
            // but not stored, and Out still fires.
            VariableBlock variable =  VariableOutConnection.Links.FirstOrDefault()?.Source.Block as VariableBlock;
            variable?.Set(context, effectResult);
            result.Set(OutConnection, BehaviorTreeFlowResult.Success);
        }
    } 
}
