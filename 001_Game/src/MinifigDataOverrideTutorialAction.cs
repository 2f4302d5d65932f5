/*
 * During the action phase, swaps the data of a player-team minifig, matched by store id, for
 * configured data, and keeps the old data so it can be put back. With RevertOnComplete set,
 * Destroy schedules that revert for the end of the current turn instead of doing it at once.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;

namespace Game
{
    [Component("Tutorial/Action/MinifigDataOverrideTutorialAction", false)]
    public class MinifigDataOverrideTutorialAction : TutorialAction
    {
        public MinifigBootstrapParameters MinifigOverride { get; set; }
        public bool RevertOnComplete { get; set; } = false;
        private MinifigData previousData = null;

        protected override void Create()
        {
            if (GameStateManager.Instance.CurrentGameState is GSActionPhase)
            {
                // Takes the first player minifig whose StoreId matches; no match leaves
                // previousData null, so a later revert does nothing.
                var minifig = ActionPhaseManager.Instance.PlayerTeam.AllMinifigs.ToList().Find(x => x.StoreId == MinifigOverride.StoreId);
                if (minifig != null)
                {
                    previousData = minifig.Data;
                    minifig.OverrideMinifigData(MinifigOverride.ToData());
                }
            }
            EndAction();
        }

        public override void Destroy()
        {
            if (RevertOnComplete)
            {
                if (GameStateManager.Instance?.CurrentGameState is GSActionPhase && ActionPhaseManager.Instance.CurrentTurn != null)
                {
                    // The revert waits for the current turn's TurnComplete; outside the action
                    // phase, or with no turn, no revert is scheduled.
                    ActionPhaseManager.Instance.CurrentTurn.TurnComplete += RevertData;
                }
            }
        }

        private void RevertData(object sender, System.EventArgs e)
        {
            var minifig = ActionPhaseManager.Instance.PlayerTeam.AllMinifigs.ToList().Find(x => x.StoreId == MinifigOverride.StoreId);
            if (minifig != null && previousData != null) minifig.OverrideMinifigData(previousData);
        }
    }
}
