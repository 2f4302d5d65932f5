/*
 * Points the action phase at the minifig standing on a chosen spawn node. It ends at once whether
 * or not a target was found.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;

namespace Game
{
    [Component("Tutorial/Action/ForceActionPhaseTargetAction", false)]
    public class ForceActionPhaseTargetAction : TutorialAction
    {
        public NodeSpawnLocation TargetNode { get; set; }

        protected override void Create()
        {
            if (GameStateManager.Instance.CurrentGameState is GSActionPhase)
            {
                ActionPhaseManager apManager = ActionPhaseManager.Instance;
                // A missing node or an empty node yields null here, which skips both assignments
                // below.
                MinifigAPControllerFrontEnd target = apManager.WaveManager.SpawnNodeManager.GetNode(TargetNode)?.MinifigOnNode;
                if(target != null)
                {
                    apManager.CurrentTarget = target;
                    if (apManager.CurrentTurn != null)
                    {
                        // The running turn also gets the minifig as its manual enemy target; with
                        // no turn, only the manager's target changes.
                        apManager.CurrentTurn.ManualEnemyTarget = target;
                    }
                }
            }
            EndAction();
        }
        public override void Destroy()
        {
        }
    }
}
