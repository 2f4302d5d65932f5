/*
 * A sequence block that branches to True when the minifig on its Minifig parameter has the tag set
 * in the Tag property, and to False otherwise.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Game
{
    [SequenceBlock("Minifig Has Tag", "Action/Lego")]
    public class HasTagBlock : ActionBlock
    {
        public SequenceProperty<string> Tag;

        Connection MinifigConnection;

        Connection TrueConnection;
        Connection FalseConnection;

        public override string Text
        {
            get { return "Minifig Has Tag "; }
        }

        public HasTagBlock()
        {
            AddInput("In");

            Tag = AddProperty<string>("Tag", true, false);
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var minifig = MinifigConnection.GetValue(context) as MinifigAPController;
            // If the input is missing or not a MinifigAPController, the block takes the False
            // branch instead of failing, because the null check short-circuits before Tags is
            // read.
            if(minifig != null && minifig.Tags.Contains(Tag.ImmediateValue))
                result.Set(TrueConnection);
            else
                result.Set(FalseConnection);
        }
    }
}
