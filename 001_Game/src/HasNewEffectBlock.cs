/*
 * Branches on the type of the status effect most recently applied to the linked minifig: True is
 * signalled when it equals the editor-set AppliedStatusEffectType, False otherwise. With no
 * minifig linked, neither output is set.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("Last Status Effect Applied Is", "Action/Lego")]
    public class HasNewEffectBlock : ActionBlock
    {
        private Connection TrueOutConnection;
        private Connection FalseOutConnection;
        private Connection MinifigConnection;
        public SequenceProperty<StatusEffectType> DesiredEffectType;

        public override string Text
        {
            get
            {
                return "If Last Status Effect Applied Was " + DesiredEffectType.ImmediateValue.ToString();
            }
        }

        public HasNewEffectBlock()
        {
            AddInput("In");

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            // The property is registered under the name AppliedStatusEffectType, which differs
            // from the field name DesiredEffectType.
            DesiredEffectType = AddProperty<StatusEffectType>("AppliedStatusEffectType");
            TrueOutConnection = AddOutput("True");
            FalseOutConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                // The comparison goes through the effect object's Data.Type, unlike the
                // removed-effect check, whose manager field is compared directly with a type.
                if (minifig.EffectsManager.LastStatusEffectApplied.Data.Type == DesiredEffectType.ImmediateValue)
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
