/*
 * Sets the hit state chosen in the editor on the linked minifig by forwarding it to the ability
 * component's SetHitState, then signals Out. The state is never read from a link, only from the
 * State property's editor value.
 */
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlock("Set Hit State", "Action/Lego")]
    public class SetHitStateBlock : ActionBlock
    {
        public SequenceProperty<HitStateType> State;

        protected Connection MinifigConnection;
        protected Connection OutConnection;

        public override string Text
        {
            get
            {
                return "Set Hit State " + State.ToString();
            }
        }

        public SetHitStateBlock()
        {
            AddInput("In");

            State = AddProperty<HitStateType>("State");
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;

            // The component is fetched from the game object that owns the running script, the same
            // lookup used by the apply-effect blocks.
            AbilityScriptComponent comp = (context.GetScriptOwner().GetGameObject() as Ixtarex.Engine.GameObject).GetComponent<AbilityScriptComponent>();
            comp.SetHitState(minifig, State.ImmediateValue);

            result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
        }
    }
}
