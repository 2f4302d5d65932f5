/*
 * Reuses the inherited Apply Effect ports and effect building, but hands the built effect to the
 * ability component's AddCalculatedEffect instead of choosing between AddStatEffect and AddEffect.
 * Out is signalled after every run.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("Apply Calculated Effect", "Action/Lego")]
    public class ApplyCalculatedEffectBlock : ApplyEffectBlock
    {
        public override string Text
        {
            get
            {
                // The stat suffix is left off when Stat's text is NONE.
                if (Stat.ToString() == "NONE")
                {
                    return "Apply Calculated " + Effect.ToString();

                }
                return "Apply Calculated " + Effect.ToString() + " " + Stat.ToString();
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
            AbilityEffect effect = GetEffect(context);

            AbilityScriptComponent comp = (context.GetScriptOwner().GetGameObject() as Ixtarex.Engine.GameObject).GetComponent<AbilityScriptComponent>();
            // Every modifier, stat or not, goes through this single call.
            comp.AddCalculatedEffect(minifig, effect);

            result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
        }
    }
}
