/*
 * A sequence block that branches on whether a list of minifigs contains one whose StoreId equals
 * the StoreId property. It takes True when a match is found and False otherwise.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;

namespace Game
{
    [SequenceBlock("Has Minifig Block", "Action/Lego")]
    class HasMinifigsBlock : ActionBlock
    {
        Connection TrueConnection;
        Connection FalseConnection;
        Connection MinifigConnection;
        public SequenceProperty<string> Value;

        public override string Text
        {
            get { return "Container has minifig " + Value.ImmediateValue; }
        }

        public HasMinifigsBlock()
        {          
            AddInput("In");
            MinifigConnection = AddParameter("Minifig", typeof(List<MinifigAPController>));

            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");

            Value = AddProperty<string>("StoreId");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var minifigs = (List<MinifigAPController>)MinifigConnection.GetValue(context);
            // Find returns null when no element matches, so an empty list leads to False. The
            // match uses exact, case-sensitive string equality.
            bool found = minifigs.Find(m => m.StoreId == Value.ImmediateValue) != null;
            if (found)
                result.Set(TrueConnection);
            else
                result.Set(FalseConnection);
        }
    }
}
