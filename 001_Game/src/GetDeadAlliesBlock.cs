/*
 * Collects the dead minifigs of the team the ability's user belongs to and stores them as a list
 * in the variable linked to Minifigs. The team is picked from BattleManager by the user's
 * IsPlayerTeam flag, so an enemy user gets the enemy team's dead. Without a link nothing is
 * written and no output is set.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Dead Allies", "Action/Lego")]
    public class GetDeadAlliesBlock : ActionBlock
    {
        private Connection OutConnection;
        private Connection VariableOutConnection;

        public override string Text
        {
            get
            {
                return "Get Dead Allies";
            }
        }

        public GetDeadAlliesBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("Minifigs", typeof(List<MinifigAPController>));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (VariableOutConnection.Connected)
            {
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;

                MinifigAPController user = (context.GetScriptOwner().GetGameObject() as GameObject).GetComponent<AbilityScriptComponent>().User;
                BattleTeam team = user.IsPlayerTeam ? BattleManager.Instance.PlayerTeam : BattleManager.Instance.EnemyTeam;

                // ToList stores a new list, so later changes to the team's dead minifigs do not
                // alter the stored variable.
                block.Set(context, team.DeadMinifigs.ToList());

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }

    }
}
