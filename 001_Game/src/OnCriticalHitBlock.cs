/*
 * Sequence block that branches on whether the running ability would land a critical hit on a given
 * defender, routing flow to True or False.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Common;
    using System;

    [SequenceBlock("On Critical Hit", "Action/Lego")]
    public class OnCriticalHitBlock : ActionBlock
    {
        private Connection MinifigDefenderConnection;

        private Connection TrueConnection;
        private Connection FalseConnection;

        public override string Text
        {
            get { return "On Critical Hit"; }
        }

        public OnCriticalHitBlock()
        {
            AddInput("In");

            MinifigDefenderConnection = AddParameter("Defender", typeof(MinifigAPController));

            TrueConnection = AddOutput("True");
            FalseConnection = AddOutput("False");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // A missing defender, or a value that is not a MinifigAPController, routes to False
            // without calculating a hit state.
            MinifigAPController defender = MinifigDefenderConnection.GetValue(context) as MinifigAPController;

            if(defender == null)
            {
                result.Set(FalseConnection, BehaviorTreeFlowResult.Succeeded, true);
                return;
            }

            // The hit state comes from the AbilityScriptComponent on the game object that owns the
            // running script, so the block expects to run inside a script whose owner carries that
            // component. Any state other than Critical leads to False.
            GameObject obj = context.GetScriptOwner().GetGameObject() as GameObject;
            AbilityScriptComponent asc = obj.GetComponent<AbilityScriptComponent>();

            HitStateType state = asc.CalculateHitState(defender);

            if (state == HitStateType.Critical) 
                result.Set(TrueConnection, BehaviorTreeFlowResult.Succeeded, true);
            else
                result.Set(FalseConnection, BehaviorTreeFlowResult.Succeeded, true);
        }
    }
}
