/*
 * A sequence block that branches on whether the last ability used by the minifig on its Minifig
 * parameter carries the AbilityTags value chosen in the Tag property.
 */
using Ixtarex.Sequences;
using System;

namespace Game
{
    [SequenceBlock("Last Ability Has Tag", "Action/Lego")]
    class LastAbilityHasTagBlock : ActionBlock
    {

        Connection TrueConnection;
        Connection FalseConnection;
        Connection MinifigConnection;
        public SequenceProperty<AbilityTags> Value;

        public override string Text
        {
            get { return "Last Ability Has Tag " + Value.ImmediateValue; }
        }

        public LastAbilityHasTagBlock()
        {
            AddInput("In");
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));

            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");

            Value = AddProperty<AbilityTags>("Tag");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // A direct cast is used, so the Minifig input must hold a MinifigAPController.
            var minifig = (MinifigAPController)MinifigConnection.GetValue(context);
            // found starts false, so a minifig whose LastAbilityUsed is null takes the False
            // branch.
            bool found = false;
            if (minifig.LastAbilityUsed != null)
            {
                found = minifig.LastAbilityUsed.HasTag(Value.ImmediateValue);
            }

            if (found)
                result.Set(TrueConnection);
            else
                result.Set(FalseConnection);
        }
    }
}
