/*
 * Runs the end of an action-phase battle and the small info popups shown during it.
 * ShowBattleResults shows the recap popup, works out stars, updates PvP statistics and tracking,
 * and subscribes OnBattleResultsTouch to the recap's animation end. That handler, or the back key,
 * closes the recap and either fills and queues the rewards popup for a non-PvP win or goes
 * straight to MRewardsPopup_OnExitRequested. That method may play an end-of-battle dialogue before
 * QuitActionPhase builds the stack of game states to return to. Rewards, PlayerWon, StarsEarned
 * and firstCompletion are set earlier in this flow and read later in it, so SetFirstCompletion and
 * ShowBattleResults must run before QuitActionPhase.
 */
using Common;
using Game.Components.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Geom;
using gs = Ixtarex.Engine;

namespace Game.Components.UI
{
    [gs.ComponentAttribute("UI/Action Phase/APUIController", false)]
    public class APUIControllerComponent : UIControllerHolderComponent<APUIController>
    {
        /// <summary>
        /// The popup controllers are created once and reused; each Show method fills in new content
        /// before pushing, so nothing is carried over between showings.
        /// </summary>
        private APMinifigInfoPopupController mMinifigInfoPopup = new APMinifigInfoPopupController();
        private APInfoPopupController mMinifigNamePopup = new APInfoPopupController();
        private APInfoPopupController mAbilityInfoPopup = new APInfoPopupController();
        private BattleRecapPopupController mBattleRecap = new BattleRecapPopupController();
        private APRewardsPopupController mRewardsPopup = new APRewardsPopupController();

        /// <summary>
        /// Replaced by each ShowBattleResults call and may be null, which OnBattleResultsTouch
        /// checks for.
        /// </summary>
        private List<RewardInfo> Rewards = new List<RewardInfo>();

        private ActionPhaseManager manager = null;

        /// <summary>
        /// Set only through SetFirstCompletion and passed on to the campaign map state in
        /// QuitActionPhase.
        /// </summary>
        private bool firstCompletion = false;
		/// <summary>
		/// Set only on a win in ShowBattleResults and passed to the campaign map state when
		/// quitting.
		/// </summary>
		private int StarsEarned = 0;
        private bool PlayerWon = false;

        /// <summary>
        /// Looked up in the world on every access rather than cached, so it reflects whichever
        /// component is active at that moment.
        /// </summary>
        public static APUIControllerComponent Instance
        {
            get
            {
                return GameApplication.Instance.World.GetActiveComponent<APUIControllerComponent>();
            }
        }

        public APUIControllerComponent() {}

        
        public override void OnPostStart()
        {
            manager = ActionPhaseManager.Instance;
            LogUtils.Assert(manager != null, "Unable to find ActionPhaseManager");
        }


        public void ShowMinifigInfoPopup(MinifigItem mfItem, MinifigGrowth mfGrowth, List<ActiveStatusEffect> statusEffects)
        {
            // Data is set before the push so the popup opens already showing this minifig.
            mMinifigInfoPopup.SetData(mfItem, mfGrowth, statusEffects);
            mMinifigInfoPopup.PushOnTop();
        }

        public void ShowMinifigNamePopup(string mfNameLoc, Rectangle mfBounds)
        {
            // Pops the popup if it is already on top, so repeated hovers rebuild a single popup
            // instead of stacking copies.
            mMinifigNamePopup?.PopIfTopmost(true);

            mMinifigNamePopup.CreateNamePopup(mfNameLoc);
            mMinifigNamePopup.SetAlignment(APInfoPopupController.HAlignment.Center, APInfoPopupController.VAlignment.Above, mfBounds, new gs.Vector2(10,15));

            // Pushed with no overlay and no animation so it behaves like a tooltip over the live
            // battle.
            mMinifigNamePopup.PushOnTop(new PopupPushParams() { RequiresOverlay = false, AnimatePopUp = false });
        }

        public void ShowMinifigAbilityPopup(string abilityNameLoc, string abilityDescriptionLoc, int cooldown, bool isPassive, Rectangle btnBounds)
        {
            mAbilityInfoPopup?.PopIfTopmost(true);

            mAbilityInfoPopup.CreateMinifigAbilityPopup(abilityNameLoc, isPassive, abilityDescriptionLoc, cooldown);
            // The horizontal offset is half the button width: a button 80 wide puts the popup 40
            // across and 5 above the button bounds.
            mAbilityInfoPopup.SetAlignment(APInfoPopupController.HAlignment.Left, APInfoPopupController.VAlignment.Above, btnBounds, new gs.Vector2(btnBounds.Width / 2, 5));

            mAbilityInfoPopup.PushOnTop(new PopupPushParams() { RequiresOverlay = false, AnimatePopUp = false });
        }

        public void ShowSetAbilityPopup(string abilityNameLoc, string abilityDescriptionLoc, Rectangle btnBounds)
        {
            mAbilityInfoPopup?.PopIfTopmost(true);

            mAbilityInfoPopup.CreateSetAbilityPopup(abilityNameLoc, abilityDescriptionLoc);
            mAbilityInfoPopup.SetAlignment(APInfoPopupController.HAlignment.Center, APInfoPopupController.VAlignment.Below, btnBounds, new gs.Vector2(0, 0));

            mAbilityInfoPopup.PushOnTop(new PopupPushParams() { RequiresOverlay = false, AnimatePopUp = false });
        }

        /// <summary>
        /// Pops are queued rather than immediate, and all three popups are covered whichever one is
        /// showing.
        /// </summary>
        public void HideInfoPopups()
        {
            mMinifigNamePopup?.QueuePop(true);
            mMinifigInfoPopup?.QueuePop(true);
            mAbilityInfoPopup?.QueuePop(true);
        }

        public void ShowBattleResults(bool playerWon, int numPlayerTeamMembersDied, int numPlayerTeamMembersAlive, int prevStarRating, List<RewardInfo> rewards, BattleDefinition battle)
        {
            mBattleRecap.PushOnTop(new PopupPushParams(true) { StaticBlur = false, AnimatePopUp = false });

            bool pvp = ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp;

            Rewards = rewards;
            PlayerWon = playerWon;

            if (PlayerWon)
            {
                // Stars drop by one per fallen team member but never below one: 0 deaths gives 3,
                // 1 gives 2, and 2 or more give 1.
                StarsEarned = Math.Max(1, 3 - numPlayerTeamMembersDied);                
                mBattleRecap.Init(battle, playerWon, prevStarRating, StarsEarned, pvp, false);

                if (pvp)
                {
                    PlayerProfile.Instance.ProfileStatistics.IncrementArenaBattlesWon();
                    if (numPlayerTeamMembersDied == 0) PlayerProfile.Instance.ProfileStatistics.IncrementFlawlessArenaWins();
                }
            }
            else
            {
                // On a loss this flag is true only in PvP while team members are still alive, and
                // is passed to the recap as its last argument.
                bool died = (pvp && numPlayerTeamMembersAlive > 0);
                mBattleRecap.Init(battle, playerWon, prevStarRating, 0, pvp, died);
            }

            // The match tracking event is skipped when the player asked to leave the battle.
            if (!ActionPhaseManager.Instance.HasRequestedExit)
            {
                TrackingEventHelper.CreateMatchPlayedEvent(playerWon ? TRACKING_RESULT.TRACKING_RESULT_WIN : TRACKING_RESULT.TRACKING_RESULT_LOSE);
            }

            // Removed again in OnBattleResultsTouch and ForceCloseRewards, so the handler runs
            // once per results screen.
            mBattleRecap.OnAnimationEnded += OnBattleResultsTouch;
        }

        public void OnBackKeyPressed()
        {
            // The back key takes the same path as the recap finishing, with no sender or event
            // data.
            OnBattleResultsTouch(null, null);
        }

        private void OnBattleResultsTouch(object sender, EventArgs touchEvent)
        {
            mBattleRecap.PopIfTopmost(true);
            mBattleRecap.OnAnimationEnded -= OnBattleResultsTouch;

            bool pvp = ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp;
            // Only non-PvP wins go through the rewards screen; every other outcome goes straight
            // to the exit step.
            if (PlayerWon && !pvp)
            {
                TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.RewardsScreen);

                mRewardsPopup.ClearRewards();

                if (Rewards != null)
                {
                    foreach (RewardInfo r in Rewards)
                    {
                        // Rewards with an ActualAmount of zero or less are left out, and the
                        // amount is cast to int, dropping any fraction.
                        if (r.ActualAmount > 0)
                        {
                            mRewardsPopup.AddRewardToList(r.Key, (int)r.ActualAmount, r.FirstTimeReward);
                        }
                    }
                }
                GameSoundManager.Instance.PlaySound("play_ui_debrief_transition");
                mRewardsPopup.PushQueued(new PopupPushParams() { StaticBlur = false, AnimatePopUp = false });
                // The exit step runs when the player closes the rewards popup.
                mRewardsPopup.OnExitRequested += MRewardsPopup_OnExitRequested;
            }
            else
            {
                MRewardsPopup_OnExitRequested();
            }
        }

        public void MRewardsPopup_OnExitRequested()
        {
            // Unsubscribing first keeps the handler from running twice if the popup raises its
            // exit request again.
            mRewardsPopup.OnExitRequested -= MRewardsPopup_OnExitRequested;
            mRewardsPopup.PopIfTopmost();

            ActionPhaseDataManager apdm = ActionPhaseDataManager.Instance;
            ActionPhaseManager apm = ActionPhaseManager.Instance;

            // If either manager is missing, nothing further happens and the action phase is not
            // quit.
            if (apm != null && apdm != null)
            {
                BattleDefinition b = apdm.CurrentBattle;
                // End dialogue plays only after a win with a non-blank dialogue key; the phase
                // switches to the dialogue state, the HUD is hidden, and quitting waits for the
                // sequence to complete.
                if (!string.IsNullOrWhiteSpace(b.OnBattleEndDialogueKey) && PlayerWon)
                {
                    GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_outro_dialogue");
                    apm.SetActionPhaseState(ActionPhaseManager.ActionPhaseState.Dialogue);
                    var apDialogue = new CharacterDialogueController();
                    var sequence = DialogueDatabase.Instance.TryGetDialogue(b.OnBattleEndDialogueKey);
                    apDialogue.PlaySequence(sequence);
                    apDialogue.OnSequenceComplete += (string s) => QuitActionPhase();
                    APCombatHudControllerComponent.Instance?.HideAllUI(false);
                }
                else
                {
                    QuitActionPhase();
                }
            }
        }

        /// <summary>
        /// Closes both popups and removes their handlers without starting the exit flow.
        /// </summary>
        public void ForceCloseRewards()
        {
            mRewardsPopup.OnExitRequested -= MRewardsPopup_OnExitRequested;
            mRewardsPopup.PopIfTopmost();

            mBattleRecap.PopIfTopmost();
            mBattleRecap.OnAnimationEnded -= OnBattleResultsTouch;
        }

        public void QuitActionPhase()
        {
            GameSoundManager.Instance.PlaySound("sfx_ambiance_stop");

            GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_loading_out");
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_environments", "menu");

            this.Controller.RemoveAllButtons();

            World.GetGlobalComponent<GameAmbianceControllerComponent>().OnStateChanged(AmbianceAudioState.Menu);

            LoadingScreenControllerComponent.Instance.SetBackgroundImage("Menus/images/loadscreens/home_loadscreen.png");

            ActionPhaseModeComponent.CampaignEventType eventType = ActionPhaseDataManager.Instance.CurrentType;
            Campaign campaign = ActionPhaseDataManager.Instance.CurrentCampaign;
            // GSTownSquare sits at the bottom of the stack, the selection screen for the event
            // type goes above it, and the campaign map is pushed last. A Challenge battle gives
            // TownSquare, ChallengeSelection, CampaignMap.
            Stack<GameState> gameStates = new Stack<GameState>();
            gameStates.Push(new GSTownSquare());

            // When a tutorial forces the return, no selection screen or campaign map is pushed and
            // only the town square remains.
            bool forcePiptown = TutorialManager.Instance.ForceReturnToPiptown;
            if (!forcePiptown)
            {
                if (eventType == ActionPhaseModeComponent.CampaignEventType.None)
                {
                    gameStates.Push(new GSCampaignSelection());
                }
                else if (eventType == ActionPhaseModeComponent.CampaignEventType.Challenge)
                {
                    gameStates.Push(new GSChallengeSelection());
                }
                else if (eventType == ActionPhaseModeComponent.CampaignEventType.Pvp)
                {
                    // PvP goes back to the PvP selection screen and returns here, so no campaign
                    // map is added.
                    gameStates.Push(new GSPvpSelection());
                    GameStateManager.Instance.SetCurrentState(GSTransition.Create(GameStateManager.Component.GameObject, gameStates));
                    return;
                }
                else if (eventType != ActionPhaseModeComponent.CampaignEventType.Tutorial)
                {
                    gameStates.Push(new GSEventSelection());
                }
            }

            if (eventType != ActionPhaseModeComponent.CampaignEventType.Tutorial)
            {
                if (!forcePiptown)
                {
                    GSCampaignMap ncm = new GSCampaignMap(campaign, ActionPhaseDataManager.Instance.CurrentChapterIndex, ActionPhaseDataManager.Instance.CurrentBattle.TemplatePath, StarsEarned, firstCompletion);
                    gameStates.Push(ncm);
                }
                GameStateManager.Instance.SetCurrentState(GSTransition.Create(GameStateManager.Component.GameObject, gameStates));
            }
            else
            {
                // Tutorial battles transition to a fresh town square alone, without the stack
                // built above.
                GameStateManager.Instance.SetCurrentState(GSTransition.Create(GameStateManager.Component.GameObject, new GSTownSquare()));
            }

            // The flag is cleared so the next quit follows the normal route.
            TutorialManager.Instance.ForceReturnToPiptown = false;
        }

        public void SetFirstCompletion(bool first)
        {
            firstCompletion = first;
        }

        protected override void OnDestroy()
        {
        }
    }

    [AssociatedViewAttribute(typeof(ActionPhaseView))]
    public class APUIController : HudController, IManageableLifetime
    {
        private ActionPhaseView mView = null;

        #region Initialization

        protected override void OnSetupView(IUIView view)
        {
            // mView stays null when the supplied view is not an ActionPhaseView.
            mView = view as ActionPhaseView;
        }

        public void OnInit()
        {
            // We need to open our associated screen when our controller inits
            Spawn();
        }

        public void OnDestroy()
        {
            // Close screen when Controller is destroyed
            Despawn();
        }

        #endregion

        public void RemoveAllButtons()
        {
            // Called by QuitActionPhase before the state transition.
            mView.RemoveAllButtons();
        }

        public void ShowResults(MovieClip clip)
        {
            mView.AddMovieClip(clip);
        }
    }
}
