/*
 * Branches on the status effect type most recently removed from the linked minifig: True when it
 * matches the editor-set RemovedStatusEffectType, False for any other value. Nothing is signalled
 * when no minifig is linked.
 */
using Common;
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("Last Status Effect Removed Is", "Action/Lego")]
    public class LastStatusEffectRemovedIsBlock : ActionBlock
    {
        private Connection TrueOutConnection;
        private Connection FalseOutConnection;
        private Connection MinifigConnection;
        public SequenceProperty<StatusEffectType> RemovedStatusEffectType;

        public override string Text
        {
            get
            {
                return "If Last Status Effect Removed Was " + RemovedStatusEffectType.ImmediateValue.ToString();
            }
        }

        public LastStatusEffectRemovedIsBlock()
        {
            AddInput("In");

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            RemovedStatusEffectType = AddProperty<StatusEffectType>("RemovedStatusEffectType");
            // True and False are separate outputs, so exactly one of them is set per run when the
            // minifig is linked.
            TrueOutConnection = AddOutput("True");
            FalseOutConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                // LastStatusEffectRemoved holds a type rather than an effect object, so it is
                // compared with the editor value by plain equality.
                if (minifig.EffectsManager.LastStatusEffectRemoved == RemovedStatusEffectType.ImmediateValue)
                {
                    result.Set(TrueOutConnection, BehaviorTreeFlowResult.Success, true);
                }
                else
                {
                    result.Set(FalseOutConnection, BehaviorTreeFlowResult.Success, true);
                }
            }
        }
    }
}
