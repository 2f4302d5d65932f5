/*
 * Team selection step before a PvP battle, built on the general team selection state with the
 * chosen opponent added. Resuming the state sets up and pushes the selection UI with the initial
 * minifig data and hooks the start button. Starting asks the server to begin the battle with the
 * readied team and set. On success it builds the enemy team from the opponent data, stores the
 * battle on ActionPhaseDataManager and transitions to the action phase. mDidStartBattle links the
 * two ends: if the state stops without a start, the server is told to deselect the opponent.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Game.Components.UI;
// Other
using Ixtarex.Util;
using Ixtarex.Engine.UI;


namespace Game
{
public class GSPvpTeamSelection : GSTeamSelection {

    MinifigSelectionData mInitialMFData;
    PvpOpponentData mPvpEnemy;
    Ixtarex.Engine.World world = Ixtarex.Engine.GameApplication.Instance.World;


    bool mDidStartBattle = false;
    
    public GSPvpTeamSelection(MinifigSelectionData mfData, BattleData battleData, PvpOpponentData pvpEnemy) : base(mfData, battleData) {
		TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_PVP_TEAM_SELECTION;

        mInitialMFData = mfData;
        mPvpEnemy = pvpEnemy;
	}
    
    protected override void OnStateStarted() {
        base.OnStateStarted();

    }
    protected override void OnStateStopped() {
        if(!mDidStartBattle){
            // The call is not awaited, so stopping the state does not wait on the server.
            MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.DeselectPvpOpponent());
        }
        
        base.OnStateStopped();
    }

    protected override void OnStateUpdated() {
        base.OnStateUpdated();
    }
    protected override void OnStateResumed() {
        TeamSelectionUI.Setup(mInitialMFData);
        TeamSelectionUI.Push();
        TeamSelectionUI.OnStartButtonClicked += OnStartBattle;
		// A 1 ms duration closes the list almost at once.
		TeamSelectionUI.AnimateCloseList(durationMS:1);
		FreemiumBarController.Instance.TransitionTo(Game.Localization.ENTRY.MINIFIG_SELECTION_TITLE, FreemiumBarVisualState.Standard);

    }

    protected override async void OnStartBattle() {

		// Set before the server request, so even a start that the server rejects suppresses the
		// deselect call on stop.
		mDidStartBattle = true;

        BattleData battleType = mBattleData;
        GameStateManager stateManager = GameStateManager.Instance;
        if(stateManager != null) {
            MinifigManagerComponent mmc = MinifigManagerComponent.Instance;
            ActionPhaseDataManager qmc = ActionPhaseDataManager.Instance;
			qmc.CurrentBattleData = battleType;

			qmc.PlayerQuestTeam = new List<MinifigData>();
			// A null ReadiedTeam leaves the quest team empty. Each store id is looked up among
			// unlocked minifigs, and a failed lookup is asserted.
			TeamSelectionUI.ReadiedTeam?.ForEach((string id) => {
                MinifigData mf = mmc.GetUnlockedMinifigByStoreId(id);
                Common.LogUtils.Assert(mf != null, $"Somehow an unlocked minifig with storeId: {id} has made it into MinifigSelection ReadiedTeam");
                qmc.PlayerQuestTeam.Add(mf);
            });

			qmc.CurrentSetSelection = TeamSelectionUI.SelectedSetId;
			LegoSetData legoSet = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(qmc.CurrentSetSelection);

            // Read once and used both for the start request and to decide the arena cooldown
            // below.
            bool tutorialActive = TutorialManager.Instance.IsTutorialActive;

            Task<GVSStartPvpBattleResponse> startPvpTask = TorNetServerManager.Instance.SendStartPvpBattle(TeamSelectionUI.ReadiedTeam, qmc.CurrentSetSelection, tutorialActive);
            // If the response is not a success, nothing below runs: the UI stays up and no
            // transition happens.
            GVSStartPvpBattleResponse resp = await TorNetServerManager.Instance.WaitForServerResponse<GVSStartPvpBattleResponse>(startPvpTask);
            if(resp.IsSuccess) {
                FreemiumBarController.Instance.Visible = false;
				TeamSelectionUI.Hide(true);
				List<MinifigInformation> enemyMfs = new List<MinifigInformation>();
                // Copies level, rank, gear level and ability ranks from each opponent minifig's
                // growth data. ToList puts the ranks into a new list.
                foreach (var mf in mPvpEnemy.PvpBattleTeam) {
                    MinifigInformation mfInfo = new MinifigInformation();
                    mfInfo.StoreId = mf.StoreId;
                    mfInfo.ProfileType = MinifigProfileType.None;
                    mfInfo.Level = mf.Growth.Level;
                    mfInfo.Rank = mf.Growth.Rank;
                    mfInfo.GearRank = mf.Growth.Gear.Level;
                    mfInfo.AbilityRanks = mf.Growth.AbilityRanks.ToList();
                    enemyMfs.Add(mfInfo);
                }
                qmc.SetCurrentPvpBattle(PvpOptionsComponent.Instance.GetRandomLevel(), enemyMfs, mPvpEnemy);

                TorNetServerManager.Instance.PvpEnemyTeamData = mPvpEnemy;
                PlayerProfile.Instance.PvpProfileData.PvpBattleTeam = TeamSelectionUI.ReadiedTeam;

                if (!tutorialActive) {
                    // The arena attempt cooldown starts only outside the tutorial.
                    PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("ArenaAttemptCooldown").Start();
                }
                
                // Pops cameras until only the first one remains before the action phase loads.
                while (CameraDirectorComponent.Instance.Cameras.Count > 1) {
                    CameraDirectorComponent.Instance.PopCamera();
                }
				GSTransition transition = GSTransition.Create(GameStateManager.Component.GameObject, new GSActionPhase());
				stateManager.SetCurrentState<GSTransition>(transition);
            }
        }
    }


    protected override void OnStateSuspended() {
        base.OnStateSuspended();
    }
}
}
