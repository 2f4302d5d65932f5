/*
 * Runs the arena selection screen. Start creates a fresh menu controller, wires its battle,
 * leaderboard and store events to state transitions, and resets the stored PvP ranks. Each resume
 * updates the top bar, pushes the menu, checks for tutorials and sets the audio states. Suspend
 * pops and cleans up the menu. Stop pops it again, unhooks the events and drops the controller, so
 * the next start builds a new one. Updates tick the menu timers only while its view is attached to
 * a stage.
 */
using Ixtarex.Engine;
using LogUtils = Common.LogUtils;

using Game.Components.UI;
using Game.Localization;

using PVP = Game.Localization.PVP;

namespace Game
{
    public class GSPvpSelection : GameState
    {
        private PvpSelectionMenuController mUIController;

        public GSPvpSelection()
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_PVP_SELECTION;
            PointcutLocation = "Arena";
        }

        protected override void OnStateUpdated()
        {
            // Timers are ticked only when the view exists and has a Stage, so no timer update runs
            // on a menu that is not displayed.
            if (IsStageAvailable)
                mUIController.UpdateTimers();
            base.OnStateUpdated();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            // The controller is created per start rather than in the constructor, and stop sets it
            // back to null.
            mUIController = new PvpSelectionMenuController();

            mUIController.OnBattleSelected += OnBattleSelected;
            mUIController.OnLeaderboardSelected += OnLeaderboardSelected;
            mUIController.OnStoreSelected += OnShopSelected;

            var Network = TorNetServerManager.Instance;
            // Both ranks are zeroed on every start, so values from an earlier fight are not
            // carried into the next selection.
            Network.MyRankForPVPFight = 0;
            Network.OpponentsRankPVPFight = 0;
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();

            // When resuming, update the top bar
            FreemiumBarController.Instance?.TransitionTo(PVP.ARENA_TITLE, PVP.ARENA_SUBTITLE, FreemiumBarVisualState.Standard, null,
                FreemiumBarElementType.HardCurrency, FreemiumBarElementType.PvPCurrency);

            // Pushed on every resume and paired with the pop in OnStateSuspended.
            mUIController.Push();

            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.PvPSelection);

            // These three audio states are set on every resume, so returning from another screen
            // restores the arena menu audio.
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_pvp");
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_no_battle");
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_environments", "menu");
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();

            mUIController.Pop();
            // Cleanup follows the pop; the same controller is pushed again on the next resume.
            mUIController.Cleanup();
        }

        protected override void OnStateStopped()
        {
            // Detaching the handlers before dropping the controller stops a leftover controller
            // from triggering state changes.
            mUIController.Pop();
            mUIController.OnBattleSelected -= OnBattleSelected;
            mUIController.OnLeaderboardSelected -= OnLeaderboardSelected;
            mUIController.OnStoreSelected -= OnShopSelected;
            mUIController = null;

            base.OnStateStopped();
        }

        private void OnBattleSelected(PvpOpponentData opponent)
        {
            // GetSelectionData can return null when ActionPhaseDataManager is missing; that null
            // is passed on unchanged together with the chosen opponent.
            GameStateManager.Instance.GoToState<GSPvpTeamSelection>(new GSPvpTeamSelection(GetSelectionData(), null, opponent));
        }

        /// <summary>
        /// Both checks use the non-null pattern; the view is cast to DisplayObject to reach its
        /// Stage.
        /// </summary>
        private bool IsStageAvailable => mUIController.View is {} && (mUIController.View as Ixtarex.Engine.UI.Flash.Display.DisplayObject).Stage is {};

        private void OnLeaderboardSelected()
        {
            GameStateManager.Instance.GoToState<GSPvpLeaderboard>(new GSPvpLeaderboard());
        }

        private void OnShopSelected()
        {
            var state = GameStateManager.Instance.GoToState<GSStore>(new GSStore());
            // GoToState's result is null-checked before the store is opened on the arena category.
            state?.GotoCategory(StoreType.Arena);
        }

        private MinifigSelectionData GetSelectionData()
        {
            ActionPhaseDataManager manager = ActionPhaseDataManager.Instance;
            // The manager is only checked for presence here; the data itself comes from the
            // player's PvP profile.
            if(manager == null)
            {
                LogUtils.Error("Unable to enter battle. The ActionPhaseDataManager is null.");
                return null;
            }

            PvpProfileData pvpData = PlayerProfile.Instance.PvpProfileData;

            // Team and set come from the PvP profile, and the battle costs no energy and has no
            // restrictions.
            MinifigSelectionData data = new MinifigSelectionData()
            {
                SubTitle = CAMPAIGNS.MINIFIG_SELECTION_SUBTITLE,
                EnergyCost = 0,
                QuestType = "Pvp",
                SelectedMinifigs = pvpData.PvpBattleTeam,
                SelectedSet = pvpData.SelectedSet,
                Restrictions = null
            };
            return data;
        }
    }
}
