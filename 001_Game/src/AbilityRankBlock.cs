/*
 * A sequence block that branches on the script owner's ability rank. It reads the rank from the
 * AbilityScriptComponent on the owner's GameObject, compares it against the Level property, and
 * continues through the True or False output.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;

namespace Game
{
    [SequenceBlock("Ability Rank Is At Least", "Action/Lego")]
    public class AbilityRankBlock : ActionBlock
    {
        public SequenceProperty Level;

        Connection TrueConnection;
        Connection FalseConnection;

        public override string Text
        {
            get { return "Ability Rank Is At Least " + Level.ImmediateValue.ToString(); }
        }

        public AbilityRankBlock()
        {
            AddInput("In");
            Level = AddProperty<int>("Level", true, false);
            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var rank = (context.GetScriptOwner().GetGameObject() as GameObject).
                GetComponent<AbilityScriptComponent>().AbilityRank;
            // The comparison is inclusive: with Level 3, a rank of 3 takes True and a rank of 2
            // takes False.
            if (rank >= (int)Level.ImmediateValue)
                result.Set(TrueConnection);
            else
                result.Set(FalseConnection);
        }
    }
}
