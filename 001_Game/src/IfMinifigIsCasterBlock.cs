/*
 * Routes to True when the minifig parameter equals the User of the AbilityScriptComponent on the
 * script owner's game object, and to False otherwise.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlockAttribute("If Minifig Is Caster", "Action/Lego")]
    public class IfMinifigIsCasterBlock : ActionBlock
    {
        Connection MinifigConnection;

        Connection TrueOutConnection;
        Connection FalseOutConnection;

        public IfMinifigIsCasterBlock()
            : base()
        {
            AddInput("In");
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            TrueOutConnection = AddOutput("True");
            FalseOutConnection = AddOutput("False");
            Text = "If Minifig Is Caster";
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            MinifigAPController minifig = (MinifigAPController)MinifigConnection.GetValue(context);
            // This owner-to-component lookup is the same one GetRandomMinifigBlock uses to find
            // the caster.
            GameObject gameObject = context.GetScriptOwner().GetGameObject() as GameObject;
            AbilityScriptComponent component = gameObject.GetComponent<AbilityScriptComponent>();
            MinifigAPController caster = component.User;
            // The test uses == on MinifigAPController references, so its meaning follows that
            // type's equality.
            if (minifig == caster)
                result.Set(TrueOutConnection, BehaviorTreeFlowResult.Success, true);
            else
                result.Set(FalseOutConnection, BehaviorTreeFlowResult.Success, true);
        }
    }
}
