/*
 * Starts a tutorial battle by transitioning into the action phase with the configured minifigs and
 * battle template, spending EnergyCost energy first. If team selection is the current state, it
 * launches during Create; otherwise it sets a flag and launches on its next update.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/StartTutorialBattleAction", false)]
    public class StartTutorialBattleAction : TutorialAction
    {
        public enum BattleType
        {
            Pvp,
            Campaign,
            Event
        }

        public BattleType battleType { get; set; }
        public List<MinifigInformation> MinifigInformation { get; set; } = new List<MinifigInformation>();
        [FileName("Template", "*.tx")]
        public string BattleTemplate { get; set; }
        private GSTransition mTransition = null;
        public int EnergyCost { get; set; }

        private bool start = false;

        protected override void Create()
        {
            // Outside team selection the launch moves to OnUpdate, which does not check the state
            // again.
            if (GameStateManager.Instance.CurrentGameState is GSTeamSelection)
            {
                LaunchBattle();
            }
            else start = true;
        }

        public override void OnUpdate()
        {
            if (start)
            {
                LaunchBattle();
            }
        }
        public void LaunchBattle()
        {
            switch (battleType)
            {
                case BattleType.Pvp:
                {
                    break;
                }
                case BattleType.Campaign:
                {
                    Campaign campaign = null;
                    // The current campaign is passed only from team selection; a launch from any
                    // other state passes null.
                    if(GameStateManager.Instance.CurrentGameState is GSTeamSelection)
                    {
                        campaign = ActionPhaseDataManager.Instance.CurrentCampaign;
                    }

                    PlayerProfile.Instance.SpendEnergy("Energy",EnergyCost);
                    mTransition = GSTransition.Create(GameStateManager.Component.GameObject, new GSActionPhase(MinifigInformation, BattleTemplate, campaign));
                    break;
                }
                case BattleType.Event:
                {
                    break;
                }
            }
            GameStateManager.Instance.SetCurrentState(mTransition);
            // Clearing start stops OnUpdate from launching again on later frames.
            start = false;
            EndAction();
        }

        public override void Destroy()
        {
        }
    }
}
