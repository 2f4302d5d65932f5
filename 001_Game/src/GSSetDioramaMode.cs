/*
 * Runs the sets diorama screen as a game state. It shows one themed diorama scene, the HUD with
 * its theme selector and brick-separator tool, and a rewards popup. OnStateStarted wires the scene
 * controller, HUD, popup and camera ease-in events, and OnStateStopped unwires them and fades out.
 * OnStateResumed and OnStateSuspended spawn and tear down the HUD and diorama each time the state
 * comes to the front or leaves it. A theme switch blocks input on the over-HUD layer until the
 * camera ease-in completes, and dropping the tool on a built set grants one weighted-random
 * reward.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Game.Components.UI;
using Game.Localization;
using Ixtarex.Util;
using Manhattan;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game
{
    internal class GSSetDioramaMode : GameState
	{
        /// <summary>
        /// Taken from the diorama camera in OnStateStarted. Its OnEaseInComplete event is what
        /// gives input back to the over-HUD layer after a theme change.
        /// </summary>
        private CameraEaseInComponent mCameraEaseInComponent;
        public ThemeID CurrentTheme { get; private set; } = ThemeID.None;
        /// <summary>
        /// Created once per state object and reused: OnStateResumed spawns its view and
        /// OnStateSuspended despawns it, while the SetDioramaClicked subscription made in
        /// OnStateStarted stays on this same instance.
        /// </summary>
        private SetDioramaHudController mViewController = new SetDioramaHudController();
        private APRewardsPopupController mRewardsPopup = new APRewardsPopupController();

        public GSSetDioramaMode(ThemeID dioramaTheme = ThemeID.None) : base()
        {
			CurrentTheme = dioramaTheme == ThemeID.None ? SetDioramaController.Instance.DefaultDiorama : dioramaTheme;
            // This assignment overwrites the one above, so a constructor called with ThemeID.None
            // always starts on City. The DefaultDiorama getter is still evaluated for that case
            // and its result is discarded.
            CurrentTheme = dioramaTheme == ThemeID.None ? ThemeID.City : dioramaTheme;

            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_NEIGHBOURHOODS;
        }

		protected override void OnStateStarted()
		{
            CameraDirectorComponent.Instance.PushCamera(SetDioramaController.Instance.SetsDioramaCamera);
            SetDioramaController.Instance.RequestUICards += OnRequestUICards;
            SetDioramaController.Instance.SetDioramaClicked += OnSetDioramaClicked;
            mViewController.SetDioramaClicked += OnSetDioramaClicked;
            mRewardsPopup.OnExitRequested += OnRewardsPopupExit;
            mCameraEaseInComponent = SetDioramaController.Instance.SetsDioramaCamera.GetComponent<CameraEaseInComponent>();
            mCameraEaseInComponent.OnEaseInComplete += OnEaseInComplete;

            base.OnStateStarted();
        }

        private void OnEaseInComplete()
        {
            // Re-enables the pointer input that ChangeTheme switched off, so the HUD stays inert
            // while the camera is still easing in.
            UIRootNode.Instance.GetLayer(UILayer.OverHud).MouseChildren = true;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            mCameraEaseInComponent.OnEaseInComplete -= OnEaseInComplete;
            // Instance can be null here once the world has no active SetDioramaController; then
            // only the ease-in handler is removed and no fade runs.
            if (SetDioramaController.Instance != null)
            {
                SetDioramaController.Instance.RequestUICards -= OnRequestUICards;
                SetDioramaController.Instance.SetDioramaClicked -= OnSetDioramaClicked;
                mViewController.SetDioramaClicked -= OnSetDioramaClicked;
                mRewardsPopup.OnExitRequested -= OnRewardsPopupExit;
                CameraDirectorComponent.Instance.PushCamera(SetDioramaController.Instance.SetsDioramaCamera);
                // The callback runs after the fade, by which time the camera director or diorama
                // controller may be gone, hence the null-conditional accesses.
                FadeToBlackControllerComponent.Instance.FadeToBlack(() =>
                {       
                    CameraDirectorComponent.Instance?.PopCamera();
                    CameraDirectorComponent.Instance?.ResetCameras();
                    if (SetDioramaController.Instance?.CurrentSet != null)
                    {
                        SetDioramaController.Instance.CurrentSet.GameObject.Enabled = false;
                    }
                }, 500);
            }
        }

        protected override void OnStateUpdated()
        {
            mViewController.OnUpdate();
            // Runs every frame: the handlers are removed and then re-added, so each is attached
            // once to whichever ThemeSelector and SetTools the HUD currently holds.
            RefreshUIListeners();
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();

            mViewController.Spawn();

            SetDioramaController.Instance.SpawnDiorama(CurrentTheme);

            CameraDirectorComponent.Instance.PushCamera(SetDioramaController.Instance.SetsDioramaCamera);
            mCameraEaseInComponent?.Start();

            SetupFreemiumBar();

            mViewController.Visible = true;

            mViewController.HideThemesBar(true);
            mViewController.SetThemes(SetDioramaController.Instance.Dioramas, CurrentTheme);

			// Passing ThemeID.None as the previous theme makes ChangeTheme take its switch path
			// whenever CurrentTheme is a real theme, which the constructor guarantees on first
			// entry. The select sound, input lock, diorama spawn, intro animations and ease-in all
			// run.
			ChangeTheme(ThemeID.None, CurrentTheme);

            // The set object is disabled when leaving for set details and on stop, so it is
            // enabled again here.
            if (SetDioramaController.Instance.CurrentSet != null)
            {
                SetDioramaController.Instance.CurrentSet.GameObject.Enabled = true;
            }

            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.Neighbourhoods);
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_sets");
            
            GameApplication.Instance.AppMinimized += OnAppMinimized;
        }

        private void OnAppMinimized()
        {
            mViewController?.ToolDropCancel();
        }

        protected override void OnStateSuspended()
		{
            base.OnStateSuspended();
            RemoveUIListeners();
            mViewController.Despawn();
            SetDioramaController.Instance?.RemoveDiorama();
            GameApplication.Instance.AppMinimized -= OnAppMinimized;
            // Restores over-HUD input, because a theme change may have disabled it and the ease-in
            // that re-enables it may not have finished before suspension.
            if (UIRootNode.Instance != null) UIRootNode.Instance.GetLayer(UILayer.OverHud).MouseChildren = true;
        }

        private void OnSetDioramaClicked(string storeId)
        {
            // Clicks arrive from both the 3D scene, through the controller, and from the HUD. Only
            // ids that resolve to a SetItem open the details state; any other id shows a generic
            // locked popup.
            if (GameDatabase.Instance.TryGetSetItem(storeId) != null)
            {
                GameStateManager.Instance.GoToState<GSSetDetailsMode>(new GSSetDetailsMode(storeId, false));
                if (SetDioramaController.Instance.CurrentSet != null)
                {
                    SetDioramaController.Instance.CurrentSet.GameObject.Enabled = false;
                }
            }
            else
            {
                LockedPopupController.SpawnGeneric("Coming soon!");
            }
        }

        private void OnRequestUICards(List<SetDiorama.SetUIInfo> obj)
        {
	        mViewController.GenerateDioramaCards(obj);
        }

        private void SetupFreemiumBar()
        {
            var freemiumController = FreemiumBarController.Instance;
            if (freemiumController != null)
            {
                freemiumController.TransitionTo(ENTRY.SETS_TITLE, FreemiumBarVisualState.Standard, FreemiumBarElementType.SoftCurrency, FreemiumBarElementType.HardCurrency);
                freemiumController.UpdateHomeButtonNotification(FreemiumBarVisualState.Standard);
            }
        }

        /// <summary>
        /// Used on resume and as the theme selector's OnSelectedThemeChanged handler. The diorama
        /// camera is made main every time. Only a real change locks over-HUD input, replaces the
        /// diorama, restarts intro animations and restarts the ease-in.
        /// </summary>
        private void ChangeTheme(ThemeID previous, ThemeID current)
        {
	        SetDioramaController.Instance.SetsDioramaCamera.Main = true;
            if (previous != current)
            {
                GameSoundManager.Instance.PlaySound("play_menu_select");
                UIRootNode.Instance.GetLayer(UILayer.OverHud).MouseChildren = false;

                CurrentTheme = current;
                SetDioramaController.Instance.SpawnDiorama(CurrentTheme);
                mViewController.StartIntroAnimations();
                mCameraEaseInComponent?.Start();
            }
        }

        /// <summary>
        /// The HUD drop is cancelled whatever the outcome. OnSetDioramaDropTool returns true only
        /// for a built set with a UI anchor while a separator is available, and only then are the
        /// reward, achievement and tracking event produced. The controller deducts the separator
        /// later.
        /// </summary>
        private void OnToolDropped(Vector2 globalPos)
        {
            LogUtils.Assert(mViewController.Visible, "Something went wrong. This shouldn't happen unless some buggy multi-touch is going on.");
            if (mViewController.Visible)
            {
                GameObject col = SetDioramaController.Instance.CurrentSet.FindCollidedSet(globalPos);

                mViewController.ToolDropCancel();

                if (SetDioramaController.Instance.OnSetDioramaDropTool(col))
                {
                    string setStoreId = $"Set_{col?.Name}";
                    GiveRandomReward(setStoreId);
                    AchievementManager.Instance.UpdateAchievements(ActivitySubType.UsedBrickSeparator);
                    TrackingEventHelper.CreateSetExplorationEvent(setStoreId);
                }
                else
                {
                    GameSoundManager.Instance.PlaySound("play_menu_sets_separator_drop");
                }
            }
        }

        /// <summary>
        /// Runs on each drag move. The hover check on the hit set's name lets the rest run only
        /// when the hovered set changes, so sounds and animations are not retriggered every move.
        /// </summary>
        private void OnToolDragging(Vector2 globalPos)
        {
            LogUtils.Assert(mViewController.Visible, "Something went wrong. This shouldn't happen unless some buggy multi-touch is going on.");
            if (mViewController.Visible)
            {
                GameObject col = SetDioramaController.Instance.CurrentSet.FindCollidedSet(globalPos);

                bool alreadyHovering = mViewController.CheckIfAlreadyHoveringOverSet(col?.Name);
                if (!alreadyHovering)
                {
                    string setStoreId = $"Set_{col?.Name}";

                    // Reset
                    mViewController.ResetOtherRewardCardBackers(setStoreId);

                    // A known set shows its reward cards, but only a built set, one with profile
                    // data, also animates, bounces and plays the popup sound. Empty space or an
                    // unknown set closes the rewards.
                    if (col != null && GameDatabase.Instance.TryGetSetItem(setStoreId)  != null)
                    {
                        bool isBuilt = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(setStoreId) != null;

                        mViewController.ShowRewards(setStoreId);

                        // Dont animate if its not built
                        if (isBuilt)
                        {
                            SetDioramaController.Instance.OnSetDioramaHover(col);
                            GameSoundManager.Instance.PlaySound("play_menu_sets_separator_popup");
                            mViewController.AnimateBounceRewardCard(setStoreId);
                        }
                    }
                    else
                    {
                        GameSoundManager.Instance.PlaySound("play_menu_sets_separator_close");
                        mViewController.HideRewards();
                    }
                }
            }
        }

        private void GiveRandomReward(string setStoreId)
        {
            GameDatabase gameDB = GameDatabase.Instance;

            SetItem setItem = gameDB.TryGetSetItem(setStoreId);
            LogUtils.Assert(setItem != null, $"Unable to find Set with id -> {setStoreId}.");
            if (setItem != null)
            {
                IEnumerable<SetReward> rewards = gameDB.TryGetRewardsForSet(setStoreId);
                // Bins the set's rewards by weight. For example, rewards weighted 1, 1 and 5 give
                // two bins: 1 holding two rewards and 5 holding one. GetWeightedRandom then picks
                // a single reward from these bins.
                Dictionary<float,IEnumerable<Reward>> weightBins = rewards.GroupBy(r => r.Weight).ToDictionary(r => r.Key, r => r as IEnumerable<Reward>);
                Reward reward = weightBins.GetWeightedRandom();
                List<Reward> rewardList = new List<Reward>() { reward };

                TRACKING_ITEM_NAME setItemId = (TRACKING_ITEM_NAME)TrackingEventHelper.GetInternalItemID(setStoreId);
                // The reward is granted locally first, and the server call below is started
                // without awaiting it.
                RewardUtils.TryGiveRewards(rewardList, TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_SET_EXPLORATION, setItemId);

                mRewardsPopup.ClearRewards();
                mRewardsPopup.AddRewardToList(reward.StoreID, (int) reward.Amount, false);
                mRewardsPopup.PushQueued(new PopupPushParams() { AnimatePopUp = false });
                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendUseBrickSeparator(setStoreId, reward));
            }
        }

        private void OnRewardsPopupExit()
        {
            mRewardsPopup.PopIfTopmost(true);
        }

        private void RemoveUIListeners()
        {
            mViewController.ThemeSelector.OnSelectedThemeChanged -= ChangeTheme;
            mViewController.SetTools.OnToolDrag -= OnToolDragging;
            mViewController.SetTools.OnToolDrop -= OnToolDropped;
        }

        private void RefreshUIListeners()
		{
			RemoveUIListeners();
			mViewController.ThemeSelector.OnSelectedThemeChanged += ChangeTheme;
			mViewController.SetTools.OnToolDrag += OnToolDragging;
			mViewController.SetTools.OnToolDrop += OnToolDropped;
        }
    }
}
