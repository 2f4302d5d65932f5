/*
 * Re-applies a status effect already active on some minifig to the linked minifig, by building a
 * new StatusEffect of the same type and handing it to the ability component's AddCalculatedEffect.
 * When the Effect parameter holds no ActiveStatusEffect nothing is applied, yet Out is still
 * signalled.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("Apply Existing Effect", "Action/Lego")]
    public class ApplyExistingEffectBlock : ActionBlock
    {
        protected Connection EffectConnection;
        protected Connection MinifigConnection;
        protected Connection OutConnection;

        public override string Text
        {
            get
            {
                return "Apply Existing Effect ";
            }
        }

        public ApplyExistingEffectBlock()
        {
            AddInput("In");

            EffectConnection = AddParameter("Effect", typeof(ActiveStatusEffect));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            ActiveStatusEffect effect = EffectConnection.GetValue(context) as ActiveStatusEffect;
            if (effect != null)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;

                AbilityScriptComponent comp = (context.GetScriptOwner().GetGameObject() as Ixtarex.Engine.GameObject).GetComponent<AbilityScriptComponent>();
                // Chance is passed as 100 and duration as the remaining duration plus one; an
                // active effect with Duration 2 yields a new StatusEffect of duration 3.
                StatusEffect statusEffect = new StatusEffect(effect.Data.Type, 100, effect.Duration + 1);

                comp.AddCalculatedEffect(minifig, statusEffect);
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
        }
    }
}
