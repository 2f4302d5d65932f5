/*
 * Asks a minifig's effects manager whether it currently has the StatusEffectType chosen in the
 * Effect property, and routes to True or False.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlockAttribute("Minifig Has Status Effect", "Action/Lego")]
    public class MinifigHasStatusEffectBlock : ActionBlock
    {
        Connection MinifigConnection;
        Connection TrueConnection;
        Connection FalseConnection;

        public SequenceProperty<StatusEffectType> Effect;

        public override string Text
        {
            get { return "Minifig Has Status Effect " + Effect; }
        }

        public MinifigHasStatusEffectBlock()
            : base()
        {
            AddInput("In");

            Effect = AddProperty<StatusEffectType>("Effect", true);

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Read on every run with no Connected check, so the parameter must supply a
            // MinifigAPController.
            var minifig = MinifigConnection.GetValue(context) as MinifigAPController;
            // ImmediateValue is read at run time, so a change to the property applies on the next
            // run.
            if (minifig.EffectsManager.HasStatusEffect(Effect.ImmediateValue))
                result.Set(TrueConnection, BehaviorTreeFlowResult.Success, true);
            else
                result.Set(FalseConnection, BehaviorTreeFlowResult.Success, true);
        }
    }
}
