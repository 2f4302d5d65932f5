/*
 * Defines a sequence action block that adds two integer parameter values and writes the sum into
 * the variable block linked to its "Combined Variable" parameter. The constructor registers the In
 * and Out flow connections and the three parameters, and Run reads and writes them through the
 * script context before passing success on Out.
 */
using System;
using System.Linq;
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("Combine Variables", "Action/Lego")]
    public class CombineVariableBlock : ActionBlock
    {
        private Connection OutConnection;
		private Connection VariableOneConnection;
        private Connection VariableTwoConnection;
        private Connection VariableOutConnection;

        public override string Text
        {
            get
            {
                return "Combine Variables";
            }
        }

        public CombineVariableBlock()
        {
            AddInput("In");
			VariableOneConnection = AddParameter("Variable One", typeof(object));
            VariableTwoConnection = AddParameter("Variable Two", typeof(object));
            VariableOutConnection = AddParameter("Combined Variable", typeof(object));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // All three parameters must be connected; otherwise Run throws, and the Out flow is
            // never set.
            if ( VariableOneConnection.Connected && VariableTwoConnection.Connected && VariableOutConnection.Connected )
            {
                VariableBlock VariableOut = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                // Both values are unboxed as int, so a value of any other type throws
                // InvalidCastException; for example, 3 and 4 store 7.
                int VariableOne = (int)VariableOneConnection.GetValue(context);
                int VariableTwo = (int)VariableTwoConnection.GetValue(context);
                int CombinedVariable = VariableOne + VariableTwo;
                VariableOut.Set(context, CombinedVariable);
            }
            else
            {
                throw new SequenceException(this, "A variableBlock must be attached to ObjectConnection.");
            }

            // Return the flow
            result.Set(OutConnection, BehaviorTreeFlowResult.Success);
        }
    }
}
