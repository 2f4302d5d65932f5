/*
 * A sequence block that compares the StoreId of the minifig on its Minifig parameter with the
 * StoreId property. It continues through True on an exact match and through False otherwise.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;

namespace Game
{
    [SequenceBlock("If Minifig Is StoreId", "Action/Lego")]
    public class MinifigIsStoreIdBlock : ActionBlock
    {
        Connection TrueOutConnection;
        Connection FalseOutConnection;
        Connection MinifigConnection;
        /// <summary>
        /// Holds the StoreId to match; it is also shown in the block's Text.
        /// </summary>
        public SequenceProperty<string> Value;

        public override string Text
        {
            get { return "If Minifig is " + Value.ImmediateValue; }
        }

        public MinifigIsStoreIdBlock()
        {
            AddInput("In");
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            TrueOutConnection = AddOutput("True");
            FalseOutConnection = AddOutput("False");

            Value = AddProperty<string>("StoreId");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {          
            var minifig  = (MinifigAPController)MinifigConnection.GetValue(context);
            // The == operator on strings compares contents with ordinal, case-sensitive equality,
            // so ids that differ only in case go to False.
            if (minifig.StoreId == Value.ImmediateValue)
                result.Set(TrueOutConnection);
            else
                result.Set(FalseOutConnection);
        }
    }
}
