/*
 * A sequence block that adds an amount to the integer held in the variable block linked to its
 * object parameter, then writes the sum back into that same variable. The amount is the
 * IncrementValue property unless a variable block is linked to it, in which case that variable's
 * value is used.
 */
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Increment Variable", "Action/Lego")]
    public class IncrementVariableBlock : ActionBlock
    {
        public SequenceProperty<int> IncrementValue;

        Connection OutConnection;
        Connection ObjectConnection;

        public override string Text
        {
            get { return "Increment Variable by " + IncrementValue.ImmediateValue.ToString(); }
        }

        public IncrementVariableBlock()
        {
            AddInput("In"); 
            IncrementValue = AddProperty<int>("IncrementValue", true, false);
            ObjectConnection = AddParameter("object", typeof(object));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (ObjectConnection.Connected)
            {
                var varialbeBlock = ObjectConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                int objValue = (int)varialbeBlock.Get(context);

                int incrementValue = (int)IncrementValue.ImmediateValue;
                // A linked variable overrides the typed value. For example, with the target at 10,
                // IncrementValue 1 and a linked variable holding 5, the target becomes 15.
                if (IncrementValue.Connection != null && IncrementValue.Connection.Connected)
                {
                    var incrementVariableBlock = IncrementValue.Connection.Links.FirstOrDefault().Source.Block as VariableBlock;
                    incrementValue = (int)incrementVariableBlock.Get(context);
                }

                int newValue = incrementValue + objValue;
                varialbeBlock.Set(context, newValue);
            }
            else
            {
                // Without a linked target there is nothing to read or write, so the block raises a
                // SequenceException instead of continuing to Out.
                throw new SequenceException(this, "A variableBlock must be attached to ObjectConnection.");
            }
                       
            result.Set(OutConnection);
        }
    }
}
