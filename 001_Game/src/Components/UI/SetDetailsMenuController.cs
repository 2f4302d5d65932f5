/*
 * Drives the set details screen. It keeps a list of store ids with a current index and derives a
 * bitmask of visual states from the player profile (owned, enough shards for the next rank). That
 * mask picks which of five side panels is open and which ability-bar buttons are shown, disabled
 * or highlighted. OnSetupView must run before Init, since it binds the view, builds the panels and
 * hooks touch input. A 3D refresh replaces the set model, loading an unbuilt or built template
 * behind a spinner; drags spin the built model and a touch end rotates it back, while
 * OnViewDestroyed releases panels, loader and spinner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Game;
using Game.Utils;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using SwfInterface;
using SwfInterface.SetDetailsMenu;
using SwfInterface.MinifigDetailsMenu;
using UserInterface;

namespace Game.Components.UI
{
	/// <summary>
	/// OnSetupView casts the view it receives to this type, and every button accessor below reads
	/// through that cast.
	/// </summary>
	[AssociatedView(typeof(SwfSetDetailsMenuView))]
	public class SetDetailsMenuController : MenuController
	{
		/// <summary>
		/// Flags held in mVisualState. RefreshData recomputes Locked, Activate and RankUp from the
		/// profile, and OpenPanel sets Description only while the description panel is the one
		/// being opened.
		/// </summary>
		private enum VisualState
		{
			Locked,
			Activate,
			RankUp,
			Description,
		}

		private SwfSetDetailsMenuView mView { get; set; }
		/// <summary>
		/// Ids the arrow buttons cycle through. Init replaces the list with the caller's list, and
		/// mCurrentIdIndex points into it.
		/// </summary>
		private List<string> StoreIds { get; set; } = new List<string>();

		/// <summary>
		/// Each value's attribute names a controller class. OnSetupView builds one panel per value
		/// through Controller(), and OpenPanel finds that panel by its Type.
		/// </summary>
		public enum PanelType
		{
			[SetPanelClass(typeof(SetDescriptionPanelController<PanelType>))]
			Description,
			[SetPanelClass(typeof(SetLockedPanelController<PanelType>))]
			Locked,
			[SetPanelClass(typeof(BuildSetPanelController<PanelType>))]
			BuildSet,
			[SetPanelClass(typeof(UpgradeSetPanelController<PanelType>))]
			UpgradeSet,
			[SetPanelClass(typeof(SetTriviaPanelController<PanelType>))]
			Trivia,
		}

		/// <summary>
		/// Pause started by AnimateFromBuild. Its tick, hooked in Init, runs OnPauseFinish to fade
		/// the find button and shard info back in.
		/// </summary>
		private Timer mAnimationTimer = new Timer(500);
		/// <summary>
		/// The first visible panel in list order, or null when no panel is visible.
		/// </summary>
		private SidePanelControllerBase<PanelType> ActivePanel
		{
			get { return mSidePanels.Find(c => c.IsVisible); }
		}
		/// <summary>
		/// Set only when a touch begins on one of the set's colliders; move events rotate the set
		/// only while it is set.
		/// </summary>
		private bool mIsSetTapped = false;
		/// <summary>
		/// Stage position of the previous touch sample. Touch end sets it to NaN, so a move without
		/// a fresh begin does nothing.
		/// </summary>
		private Vector2 mLastTouchPos = new Vector2();
		/// <summary>
		/// Rest rotation the slerp timer returns the set to. It is taken from the built set after
		/// the set is placed at its DetailsOffset.
		/// </summary>
		private Quaternion mOriginalRotation = new Quaternion();
		private const int kVfxAnimTime = 2000;
		/// <summary>
		/// Recreated on every touch end. OnSlerpTick unhooks and stops it once the set is back at
		/// mOriginalRotation.
		/// </summary>
		private Timer mSlerpTimer;
		/// <summary>
		/// Sets how long the rank-up effect lives; its tick runs OnSetLevelUpAnimDone, which
		/// destroys the effect.
		/// </summary>
		private Timer mVfxTimer = new Timer(kVfxAnimTime);
		/// <summary>
		/// Tag shared by the fade-in tweens in OnPauseFinish, so AnimateFromBuild can kill all of
		/// them at once.
		/// </summary>
		private const int kTweenTag = 249563593;
		private const int kTileAnimationTimeMS = 500;
		private const string kLockedFrameLabel = "Locked";
		private const string kUnlockedFrameLabel = "Unlocked";


        /// <summary>
        /// Index into StoreIds. The arrow buttons wrap it, and CurrentId reads through it.
        /// </summary>
        private int mCurrentIdIndex = 0;

		private BitMask<VisualState> mVisualState;
		private List<SidePanelControllerBase<PanelType>> mSidePanels;

		/// <summary>
		/// SpawnSetModel destroys both models and then loads only one of them: the built model at
		/// rank 1 or higher, otherwise the unbuilt one.
		/// </summary>
		private GameObject mCurrentSet;
		private GameObject mCurrentUnbuiltSet;

		private GameObject mVfx;

		/// <summary>
		/// Pending template load. A non-null value means a load is in flight, which OnPanelOpened
		/// checks before telling build or upgrade panels that the set is ready.
		/// </summary>
		private AsyncGameObjectLoader mSetLoader;
		private ISpinner mSpinner;

		public World World
		{
			get { return GameApplication.Instance.World; }
		}
		private CameraDirectorComponent CameraDirector
		{
			get { return CameraDirectorComponent.Instance; }
		}
		private InputManagerComponent InputManager
		{
			get { return InputManagerComponent.Instance; }
		}
        /// <summary>
        /// Reading past the end of the list asserts and yields an empty string. Setting an id that
        /// is not in the list asserts and leaves the index unchanged. Setting a listed id moves the
        /// index to its first occurrence, so duplicate ids resolve to the earliest one.
        /// </summary>
        public string CurrentId
	    {
            get
            {
                LogUtils.Assert(StoreIds.Count > mCurrentIdIndex, $"{mCurrentIdIndex} is out of bounds.");
                return (StoreIds.Count > mCurrentIdIndex) ? StoreIds[mCurrentIdIndex] : string.Empty;
            }
            private set
            {
                LogUtils.Assert(StoreIds.IndexOf(value) != -1, $"Unable to find index for store id {value}.");
                if(StoreIds.IndexOf(value) != -1 && CurrentId != value)
                {
                    mCurrentIdIndex = StoreIds.IndexOf(value);
                }
            }
        }

		internal AbilityBarContainer AbilityBar { get { return mView?.AbilityBar; } }
		internal TriviaButtonContainer TriviaBar { get { return mView?.TriviaBar; } }
        internal ArrowLeftButton ArrowLeft { get { return mView?.ArrowLeft; } }
        internal ArrowRightButton ArrowRight { get { return mView?.ArrowRight; } }
		internal RankUpButton RankUpBtn { get { return AbilityBar?.RankUpBtn; } }
		internal ActivateButton ActivateBtn { get { return AbilityBar?.ActivateBtn; } }
        internal SmallFindButton FindBtn { get { return AbilityBar?.FindBtn; } }
        internal TriviaButton TriviaBtn { get { return TriviaBar?.TriviaBtn; } }
		internal StarStrip Stars { get { return Shards?.Stars; } }
		internal ShardInfo Shards { get { return AbilityBar?.ShardInfo; } }
		internal BuildShardButton AbilityLockedBtn { get { return AbilityBar?.LockedAbilityBtn; } }
		internal BuildShardButton AbilityUnlockedBtn { get { return AbilityBar?.UnlockedAbilityBtn; } }

		/// <summary>
		/// Same as passing refresh true.
		/// </summary>
		public void Init(string id, List<string> listIds)
		{
            Init(id, listIds, true);
		}

        /// <summary>
        /// StoreIds must be replaced before CurrentId is set, because the setter searches the new
        /// list. Timer ticks are unhooked before being hooked, so repeated Init calls (each arrow
        /// press makes one) keep a single handler per timer.
        /// </summary>
        public void Init(string id, List<string> listIds, bool refresh)
        {
            StoreIds = listIds;
            CurrentId = id;
            // Refreshes with the 3D flag, so every Init reloads the set model.
            InitSetElements(refresh);

            mVfxTimer.Tick -= OnSetLevelUpAnimDone;
            mVfxTimer.Tick += OnSetLevelUpAnimDone;
            mAnimationTimer.Tick -= OnPauseFinish;
            mAnimationTimer.Tick += OnPauseFinish;
        }

		/// <summary>
		/// Opens the upgrade panel with the find button and shard info faded out; after
		/// mAnimationTimer ticks, OnPauseFinish fades them back in.
		/// </summary>
		public void AnimateFromBuild(Vector2 position)
		{
			OpenPanel(PanelType.UpgradeSet);
			// Kills earlier fade-in tweens so they cannot raise the alpha that is zeroed just
			// below.
			TweenMax.KillAllByTag(kTweenTag);
			FindBtn.Alpha = 0f;
			Shards.Alpha = 0f;

			mAnimationTimer.Restart();
		}

		/// <summary>
		/// Refreshes state and reloads the model, drops any running rank-up effect, and picks a
		/// panel for the new id.
		/// </summary>
		private void InitSetElements(bool refresh)
		{
			mView.Visible = true;
			RefreshData(true);

            // The effect was spawned under the previous set's model, so it is removed before that
            // model is swapped.
            mVfx?.Destroy();
            mVfx = null;

			var panel = ActivePanel;
            if (!refresh && panel != null && panel.Type != PanelType.Locked && panel.Type != PanelType.Description && panel.Type != PanelType.BuildSet && panel.Type != PanelType.UpgradeSet && panel.Type != PanelType.Trivia)
            {
                panel.SetData(CurrentId);
            }
            else
            {
                // Unowned sets get the Locked panel and owned sets get Description; forceUpdate
                // makes the panel take the new id even if it was already visible.
                PanelType type = mVisualState.IsSet(VisualState.Locked) ? PanelType.Locked : PanelType.Description;
                var newPanel = OpenPanel(type, false, true);
            }
        }

		/// <summary>
		/// Runs once the view exists. Init and every refresh depend on mView, the button accessors
		/// and the mSidePanels built here.
		/// </summary>
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfSetDetailsMenuView;

            mView.LegoAnchor(HorizontalAnchor.Left, 0f, true);
            mView.LegoAnchor(VerticalAnchor.Bottom, 0f, true);
            AbilityBar.LegoAnchor(VerticalAnchor.Top, 0f, true);
            TriviaBar.LegoAnchor(HorizontalAnchor.Right, 15f, true);
            TriviaBar.LegoAnchor(VerticalAnchor.Top, 15f, true);

            mSidePanels = new List<SidePanelControllerBase<PanelType>>();
			// Builds one panel per PanelType in enum order, which is also the order ActivePanel
			// searches. Each handler is removed before it is added, so running setup again does
			// not stack handlers.
			Enum.GetValues(typeof(PanelType)).Cast<PanelType>().ForEach(p =>
			{
				var panel = p.Controller();
				mSidePanels.Add(panel);
				
				panel.OnClose -= OnSidePanelCloseRequested;
				panel.OnClose += OnSidePanelCloseRequested;

				panel.OnRequestUpdate -= OnRequestUpdate;
				panel.OnRequestUpdate += OnRequestUpdate;

				panel.Init();

				// Only these two panels raise action events: a build request starts the build
				// sequence, and an upgrade request goes to TriggerRankUp.
				var buildPanel = panel as BuildSetPanelController<PanelType>;
				if(buildPanel != null)
				{
					buildPanel.OnBuildRequested -= OnBuildRequested;
					buildPanel.OnBuildRequested += OnBuildRequested;
				}
				else
				{
					var upgradePanel = panel as UpgradeSetPanelController<PanelType>;
					if(upgradePanel != null)
					{
						upgradePanel.OnUpgradeRequested -= TriggerRankUp;
						upgradePanel.OnUpgradeRequested += TriggerRankUp;
					}
				}
			});

			//Set draw order
			mView.SetChildIndex(mView.ArrowRight, mView.NumChildren - 1);
			mView.SetChildIndex(mView.ArrowLeft, mView.NumChildren - 1);
            // Moved to the top index last, so the trivia bar draws above both arrows.
            mView.SetChildIndex(TriviaBar, mView.NumChildren - 1);

            // Popping the view tears this controller down through OnViewDestroyed.
            mView.Pop -= OnViewDestroyed;
			mView.Pop += OnViewDestroyed;

			InputManager.TouchEventCallback -= OnTouchEvent;
			InputManager.TouchEventCallback += OnTouchEvent;

			SetupButtons();
            Show(animate: true);

            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.SetDetails);
        }

		/// <summary>
		/// Undoes the hooks made in OnSetupView, destroys the panels, cancels any pending template
		/// load and stops its spinner. mSidePanels is null afterwards, so panel lookups must not
		/// run after this.
		/// </summary>
		private void OnViewDestroyed(object sender, EventArgs args)
		{
			mView.Pop -= OnViewDestroyed;
			InputManager.TouchEventCallback -= OnTouchEvent;

			mSidePanels.ForEach(p => p.OnDestroy());
			mSidePanels = null;
			mSetLoader?.Cancel();
			mSetLoader = null;
			mSpinner?.Stop();
			mSpinner = null;
		}

		/// <summary>
		/// Both ability icons reuse the action handlers: the locked icon opens the build panel and
		/// the unlocked icon opens the upgrade panel.
		/// </summary>
		void AddButtonListeners()
		{
			TriviaBtn.ButtonTap += ShowTrivia;
			FindBtn.ButtonTap += OnFindClicked;
			RankUpBtn.ButtonTap += OnRankUpClicked;
			ActivateBtn.ButtonTap += OnActivateClicked;
			AbilityLockedBtn.ButtonTap += OnActivateClicked;
			AbilityUnlockedBtn.ButtonTap += OnRankUpClicked;
			ArrowLeft.ButtonTap += OnCyclePrevious;
			ArrowRight.ButtonTap += OnCycleNext;
		}

		/// <summary>
		/// SetupButtons calls this before adding listeners, so re-running setup does not double the
		/// handlers on these buttons.
		/// </summary>
		void RemoveButtonListeners()
		{
			FindBtn.ButtonTap -= OnFindClicked;
			RankUpBtn.ButtonTap -= OnRankUpClicked;
			ActivateBtn.ButtonTap -= OnActivateClicked;
			AbilityLockedBtn.ButtonTap -= OnActivateClicked;
			AbilityUnlockedBtn.ButtonTap -= OnRankUpClicked;
			ArrowLeft.ButtonTap -= OnCyclePrevious;
            ArrowRight.ButtonTap -= OnCycleNext;
		}

		void SetupButtons()
		{
			RankUpBtn.TF.SetText(Localization.ENTRY.RANK_UP);
			ActivateBtn.TF.SetText(Localization.ENTRY.BUTTON_BUILD_SET);
            TriviaBar.TriviaBtn.TF.SetText(Localization.ENTRY.BUTTON_TRIVIA);

			RemoveButtonListeners();
			AddButtonListeners();
		}

		/// <summary>
		/// Slides the bar left by its own width and fades it out, with the animated path taking 250
		/// per TweenLite's duration unit.
		/// </summary>
		void HideAbilityBar(bool animate = true)
        {
            if(animate)
			{
				TweenLite.To(AbilityBar, 250, new TweenLiteArgs
				{
					X = -AbilityBar.Width,
					Alpha = 0.0f,
				});
			}
			else
			{
				AbilityBar.X = -AbilityBar.Width;
				AbilityBar.Alpha = 0.0f;
			}

            // Input is switched off at once rather than after the tween, so taps are ignored while
            // the bar slides away.
            AbilityBar.MouseEnabled = AbilityBar.MouseChildren = false;
		}

        void ShowAbilityBar(bool animate = true)
		{
            if(animate)
			{
				TweenLite.To(AbilityBar, 250, new TweenLiteArgs
				{
					X = 0,
					Alpha = 1.0f,
				});
			}
			else
			{
				AbilityBar.X = 0;
				AbilityBar.Alpha = 1.0f;
			}

            AbilityBar.MouseEnabled = AbilityBar.MouseChildren = true;
		}
		
		/// <summary>
		/// Returns the target panel at once if it is already visible, unless forceUpdate is set.
		/// Otherwise it hides every other panel, hides the ability bar for the build and upgrade
		/// panels and shows it for the rest, shows the target, hands it CurrentId and refreshes the
		/// button states.
		/// </summary>
		public SidePanelControllerBase<PanelType> OpenPanel(PanelType type, bool animateTo = true, bool forceUpdate = false)
		{
			var panel = mSidePanels.Find(c => c.Type == type);
			if (panel.IsVisible && !forceUpdate)
			{
				return panel;
			}

			mVisualState.Set(VisualState.Description, type == PanelType.Description);

			// The trivia button is visible only while the description panel is the target.
			TriviaBtn.Visible = mVisualState.IsSet(VisualState.Description) &&
			                    type != PanelType.Locked;
			
            mSidePanels.Where(c => c.Type != type)
				.ForEach(c2 => c2.Hide(animateTo));

			if(type == PanelType.BuildSet || type == PanelType.UpgradeSet)
			{
				HideAbilityBar(true);
			}
			else
			{
				ShowAbilityBar(true);
			}

			if (!panel.IsVisible)
			{
				panel.Show(animateTo);
			}
			
			panel.SetData(CurrentId);

            // UpdateMenu reads ActivePanel, so it runs after the target is shown and the other
            // panels are hidden.
            UpdateMenu();
			GameSoundManager.Instance.PlaySound("play_menu_minifigs_details_in");

			OnPanelOpened(type);
			return panel;
		}

		/// <summary>
		/// When no template load is pending, the model is already in the room, so a newly opened
		/// build or upgrade panel is told at once. Otherwise OnAsyncSetLoaded tells it when the
		/// load finishes.
		/// </summary>
		private void OnPanelOpened(PanelType panelType)
		{
			if (mSetLoader == null)
			{
				if (panelType == PanelType.BuildSet)
				{
					(ActivePanel as BuildSetPanelController<PanelType>)?.OnAsyncSetLoaded();
				}
				else if (panelType == PanelType.UpgradeSet)
				{
					(ActivePanel as UpgradeSetPanelController<PanelType>)?.OnAsyncSetLoaded();
				}
			}
		}

		/// <summary>
		/// Falls back to Description when no panel is visible.
		/// </summary>
		public PanelType GetActivePanelType()
		{
			return ActivePanel?.Type ?? PanelType.Description;
		}

		/// <summary>
		/// Any panel's close request returns to the base panel for the current set: Locked if the
		/// set is unowned, otherwise Description.
		/// </summary>
		private void OnSidePanelCloseRequested(SidePanelControllerBase<PanelType> controller)
		{
			PanelType type = mVisualState.IsSet(VisualState.Locked) ? PanelType.Locked : PanelType.Description;
			OpenPanel(type);
			GameSoundManager.Instance.PlaySound("play_menu_minifigs_details_out");
		}

		private void OnRequestUpdate()
		{
			RefreshData();
		}

		private void OnBuildRequested(string storeId)
		{
			global::Game.LegoSetManagerComponent.Instance.StartBuildSequence(storeId);
		}

		void ShowTrivia(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_select");
			OpenPanel(PanelType.Trivia);
		}

		/// <summary>
		/// Recomputes the flags from the profile. Example: an owned rank-2 set with enough shards
		/// for rank 3 gives Locked false, Activate false, RankUp true. An unowned set with enough
		/// shards for rank 1 gives Locked true, Activate true, RankUp false. Activate and RankUp
		/// are never both set.
		/// </summary>
		void RefreshData(bool refresh3D = false)
		{
			mVisualState.Reset();
			mVisualState.Set(VisualState.Description, true);
			mVisualState.Set(VisualState.Locked, IsLegoSetLocked(CurrentId));
			mVisualState.Set(VisualState.Activate, IsLegoSetRankable(CurrentId) && IsLegoSetLocked(CurrentId));
			mVisualState.Set(VisualState.RankUp, (!IsLegoSetLocked(CurrentId) && !mVisualState.IsSet(VisualState.Activate)&& IsLegoSetRankable(CurrentId)));

			UpdateMenu(refresh3D);
		}

		void OnFindClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_select");
			if (IsLegoSetLocked(CurrentId))
			{
				OpenPanel(PanelType.BuildSet);
			}
			else
			{
				OpenPanel(PanelType.UpgradeSet);
			}
		}

		void OnActivateClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_select");
			OpenPanel(PanelType.BuildSet);

		}
		void OnRankUpClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_select");
			OpenPanel(PanelType.UpgradeSet);
        }

		/// <summary>
		/// Steps back with wraparound: with four ids, index 0 goes to 3. Init with refresh false
		/// then reloads the set; passing CurrentId back in leaves the index as just set.
		/// </summary>
		void OnCyclePrevious(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_minifigs_previous");

            mCurrentIdIndex = ((mCurrentIdIndex - 1) >= 0) ? ((mCurrentIdIndex - 1)) : (StoreIds.Count - 1);
            Init(CurrentId, StoreIds, false);
		}

        void OnCycleNext(object sender, EventArgs e)
        {
			GameSoundManager.Instance.PlaySound("play_menu_minifigs_next");

            // Wraps forward: with four ids, index 3 becomes (3+1) % 4 = 0.
            mCurrentIdIndex = (mCurrentIdIndex + 1) % StoreIds.Count;
            Init(CurrentId, StoreIds, false);
		}

		/// <summary>
		/// Ends the rank-up effect when its timer first ticks, making the effect a one-shot.
		/// </summary>
		void OnSetLevelUpAnimDone(object sender, EventArgs e)
        {
			mVfxTimer.Stop();
			mVfx?.Destroy();
			mVfx = null;
        }

        /// <summary>
        /// Activate or RankUp is shown according to the flags, and Find appears only when neither
        /// is shown. A button is disabled and not highlighted while its own panel is open, and a
        /// highlighted button carries a notification count of 1.
        /// </summary>
        void UpdateMenu(bool update3D = false)
        {
            ActivateBtn.Visible = mVisualState.IsSet(VisualState.Activate);
            RankUpBtn.Visible = mVisualState.IsSet(VisualState.RankUp);
            FindBtn.Visible = !RankUpBtn.Visible && !ActivateBtn.Visible;

            PanelType? panelType = ActivePanel?.Type;
			FindBtn.Disabled = (panelType == PanelType.UpgradeSet);
			ActivateBtn.Disabled = (panelType == PanelType.BuildSet);
			RankUpBtn.Disabled = (panelType == PanelType.UpgradeSet);
			RankUpBtn.Highlighted = (mVisualState.IsSet(VisualState.RankUp) && panelType != PanelType.UpgradeSet);
			ActivateBtn.Highlighted = (mVisualState.IsSet(VisualState.Activate) && panelType != PanelType.BuildSet);
                                         
			RankUpBtn.Notification.SetNotificationCount(RankUpBtn.Highlighted ? 1 : 0);
			ActivateBtn.Notification.SetNotificationCount(ActivateBtn.Highlighted ? 1 : 0);
            FindBtn.Notification.Visible = false;

            UpdateSetData(CurrentId, update3D);
        }

        /// <summary>
        /// Rank 0, meaning no profile entry, counts as locked. Shard progress and its text hide
        /// once the rank reaches the number of star children; with 5 stars, rank 5 hides them and
        /// rank 4 shows them.
        /// </summary>
        private void UpdateSetData(string storeId, bool refresh3D)
        {
            PlayerProfile playerProfile = PlayerProfile.Instance;
            GameDatabase gameDatabase = GameDatabase.Instance;

            LegoSetData setData = playerProfile.LegoSetsProfileData.GetLegoSetData(storeId);
            int rank = (setData != null) ? setData.Rank : 0;
            bool isLocked = rank == 0;
            SetShardProgress(storeId, rank);

            SetItem setItem = gameDatabase.TryGetSetItem(storeId);

			MinifigUIUtils.SetRankOnStarStrip(Stars, rank);
			Stars.Visible = !isLocked;

			bool rankUpEnabled = rank < Stars.NumChildren;
			Shards.ShardProgress.Visible = rankUpEnabled;
			Shards.ShardsText.Visible = rankUpEnabled;

			AbilityLockedBtn.Placeholder.SwapImage(setItem.GetFullIconImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
			AbilityUnlockedBtn.Placeholder.SwapImage(setItem.GetFullIconImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
			AbilityLockedBtn.Visible = isLocked;
			AbilityUnlockedBtn.Visible = !isLocked;

			FindBtn.TF.SetText(isLocked ? Localization.ENTRY.FIND_PAGES : Localization.ENTRY.BUTTON_BUILDERS_SECRET);

            // Only a 3D refresh reloads the model, so ordinary refreshes leave the loaded set and
            // its rotation alone.
            if (refresh3D)
            {
                SpawnSetModel(storeId);
            }
		}

        /// <summary>
        /// Fills the progress bar and text with the owned shard count against the cost of the rank
        /// after the given one.
        /// </summary>
        private void SetShardProgress(string storeId, int rank)
        {
			PlayerProfile playerProfile = PlayerProfile.Instance;
			GameDatabase gameDatabase = GameDatabase.Instance;

			long currentShardCount = playerProfile.InventoryData.ItemCount(storeId);
			long shardsToNextRank;
			// If the table has no entry for rank+1, TryGetValue leaves shardsToNextRank at its
			// default of 0.
			gameDatabase.SetShardTable.TryGetValue(rank + 1, out shardsToNextRank);

            MinifigUIUtils.SetShardProgress(currentShardCount,
                                         shardsToNextRank,
                                         Shards.ShardProgress,
                                         Shards.ShardsText.ShardsTF,
                                         Shards.ShardProgress.Complete,
                                         Shards.ShardProgress.fillbar);
        }

		/// <summary>
		/// A set counts as locked when the profile has no entry for it, or when there is no profile
		/// at all.
		/// </summary>
		private bool IsLegoSetLocked(string storeId)
		{
			PlayerProfile playerProfile = PlayerProfile.Instance;
			if (playerProfile == null)
            {
                return true;
            }

			return (playerProfile.LegoSetsProfileData.GetLegoSetData(storeId) == null);
		}
		
		/// <summary>
		/// Compares owned shards with the cost of the next rank, which is rank 1 for an unowned
		/// set.
		/// </summary>
		private bool IsLegoSetRankable(string storeId)
		{
            PlayerProfile playerProfile = PlayerProfile.Instance;
            if (playerProfile == null)
            {
                return false;
            }

			LegoSetData setData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId);
			long currentShardCount = PlayerProfile.Instance.InventoryData.ItemCount(storeId);
			IReadOnlyDictionary<long,long> shardTable = GameDatabase.Instance.SetShardTable;
            
			// An owned set whose rank already reaches the table's entry count stops here before
			// indexing. With a five-entry table, rank 5 returns false, while rank 4 checks the
			// cost at key 5.
			if(setData != null && shardTable.Count <= setData.Rank)
			{
				return false;
			}
			int nextRank = setData != null ? setData.Rank + 1 : 1;
			long shardsToNextRank = shardTable[nextRank];
			bool hasEnoughShards = currentShardCount >= shardsToNextRank;
			
			return hasEnoughShards;
		}

        /// <summary>
        /// Tears down the previous built or unbuilt model, popping and destroying the camera it
        /// placed beside itself. It then cancels any earlier load, starts a spinner and begins a
        /// new load: the unbuilt template below rank 1, otherwise the built one.
        /// </summary>
        private void SpawnSetModel(string storeId)
        {
            if (mCurrentSet != null)
            {
                // The load callbacks rename the template's camera and move it to the model's
                // parent, so it is looked up there by that name.
                GameObject camera = mCurrentSet.Parent?.GetChildByName("Current_Set_Camera");
				if (camera != null)
				{
					CameraDirectorComponent.Instance.PopCamera();
					camera.Destroy();
				}

                mCurrentSet.Destroy();
                mCurrentSet = null;
            }

			if(mCurrentUnbuiltSet!= null)
			{
				GameObject camera = mCurrentUnbuiltSet.Parent?.GetChildByName("Current_Set_Camera");
                if (camera != null)
                {
                    CameraDirectorComponent.Instance.PopCamera();
                    camera.Destroy();
                }
				mCurrentUnbuiltSet.Destroy();
				mCurrentUnbuiltSet = null;
			}

            // Spawn set model
			LegoSetData setData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId);
            SetItem setItem = GameDatabase.Instance.TryGetSetItem(storeId);
			int rank = setData != null ? setData.Rank : 0;
            // The current game state must be the set details mode; otherwise this cast throws.
            var parent = ((GSSetDetailsMode) GameStateManager.Instance.CurrentGameState).SetDetailsRoomContents;

            mSetLoader?.Cancel();

            mSpinner?.Stop();
			mSpinner = MakeSpinnerForAsyncSetLoad(parent);
            mSpinner.Start();

            if (rank < 1) /*not built yet*/
            {
                mSetLoader = DLCManager.Instance.LoadGameObject(parent, setItem.UnbuiltSetTemplate, CreateOptions.None, null, OnUnbuiltSetTemplateLoaded);
            }
            else
            {
                mSetLoader = DLCManager.Instance.LoadGameObject(parent, setItem.SetTemplate, CreateOptions.None, null, OnBuiltSetTemplateLoaded);
            }
        }
		
		/// <summary>
		/// Checks only the rank-1 cost. It is used for unowned sets to decide whether to preload
		/// the built template.
		/// </summary>
		private bool HasEnoughShards(string setStoreId)
		{
			long currentShardCount = PlayerProfile.Instance.InventoryData.ItemCount(setStoreId);
			long shardsInFirstRank = GameDatabase.Instance.SetShardTable[1];
			return currentShardCount >= shardsInFirstRank;
		}

		/// <summary>
		/// Projects a point one unit above the room contents into screen space, so the spinner sits
		/// roughly where the set appears.
		/// </summary>
		private static Spinner MakeSpinnerForAsyncSetLoad(GameObject parent)
        {
            Vector3 spinnerOffset = Vector3.Up * 1f;//go up 1 unit
            Vector2 screenPosition = CameraDirectorComponent.Instance.ActiveCamera.WorldToScreen(parent.WorldPosition + spinnerOffset, GameApplication.Instance.World.GetUIScreenSize());
			var spinner = new Spinner("Menus/images/loadscreens/rocket_spinner.png", screenPosition, 0.5f, UILayer.Hud);
			return spinner;
        }

		/// <summary>
		/// Marks the load finished, stops the spinner, and tells an open build or upgrade panel
		/// that the model is ready.
		/// </summary>
		private void OnAsyncSetLoaded(GameObject obj)
        {
            mSetLoader = null;
			mSpinner.Stop();
            mSpinner = null;

			(ActivePanel as BuildSetPanelController<PanelType>)?.OnAsyncSetLoaded();
			(ActivePanel as UpgradeSetPanelController<PanelType>)?.OnAsyncSetLoaded();
		}
		
		/// <summary>
		/// Keeps the unbuilt model and moves its template camera out beside it, so SpawnSetModel
		/// can find and remove that camera later.
		/// </summary>
		private void OnUnbuiltSetTemplateLoaded(GameObject obj)
        {
            mCurrentUnbuiltSet = obj;
            if (mCurrentUnbuiltSet != null)
            {
				string currentId = CurrentId;
                LegoSetData legoSetData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(currentId);
                int rank = legoSetData?.Rank ?? 0;

				// For an unowned set whose shards already cover rank 1, the unbuilt model is
				// hidden and the built template is loaded too; panels hear that the set is ready
				// only after both loads finish. The spinner keeps running meanwhile, because
				// mSetLoader is replaced instead of cleared.
				if(HasEnoughShards(CurrentId) && rank == 0)
				{
					// pre-load built set with invisible unbuilt set
					mCurrentUnbuiltSet.Enabled = false;

					var setItem = GameDatabase.Instance.TryGetSetItem(currentId);
					mSetLoader = DLCManager.Instance.LoadGameObject(World.Root, setItem.SetTemplate, CreateOptions.None, null, OnBuiltSetTemplatePreLoaded);
				}
				else
				{
					OnAsyncSetLoaded(obj);
				}


                // Get camera from unbuilt set template
                GameObject camera = obj.GetChildByName("Camera");
                if (camera != null)
                {
                    camera.Name = "Current_Set_Camera";
                    CameraDirectorComponent.Instance.PushCamera(camera.GetComponent<CameraComponent>());
                    camera.Parent = obj.Parent;
                }
            }
        }

		private void OnBuiltSetTemplatePreLoaded(GameObject obj)
		{
			// Wait until we've loaded the built set before attempting to animate
			OnAsyncSetLoaded(obj);

			// The built copy is only preloaded and never kept, so it is destroyed right after the
			// ready notice.
			obj.Destroy();

            // since we preloaded a built set, we disabled the unbuilt set. make sure to enable it
            mCurrentUnbuiltSet.Enabled = true;
		}

        /// <summary>
        /// Places the built model, hands its camera to the director, and records the rest rotation
        /// before reporting the load done.
        /// </summary>
        private void OnBuiltSetTemplateLoaded(GameObject obj)
        {
            mCurrentSet = obj;

			// Setup rotation
            GameObject center = mCurrentSet.GetChildByName("CenterOfRotation");
            if (center != null)
            {
				// Recentres the set so it spins about CenterOfRotation. With the centre at
				// (0,1,0), the Set child moves to (0,-1,0) and the root moves to (0,1,0).
				mCurrentSet.GetChildByName("Set").LocalPosition = -center.LocalPosition;
                mCurrentSet.LocalPosition = center.LocalPosition;
            }
			
			// Get camera from set template
            GameObject camera = mCurrentSet.GetChildByName("Camera");
            if (camera != null)
            {
                camera.Name = "Current_Set_Camera";
                CameraDirectorComponent.Instance.PushCamera(camera.GetComponent<CameraComponent>());
                camera.Parent = mCurrentSet.Parent;
            }

            // When a DetailsOffset child exists, the root takes its world transform, and that
            // rotation becomes the rest pose the slerp returns to.
            GameObject detailsOffset = mCurrentSet.GetChildByName("DetailsOffset");
            if (detailsOffset != null)
            {
                mCurrentSet.WorldTransform = detailsOffset.WorldTransform;

                // Update slerp rotation (should be the the starting position of the set before it spins)
                mOriginalRotation = mCurrentSet.WorldRotation;
			}	

			OnAsyncSetLoaded(mCurrentSet);
		}

		/// <summary>
		/// Both cost tables are keyed by rank+1, so a rank-1 set uses key 2 of each.
		/// </summary>
		private void TriggerRankUp(string storeId)
		{
			PlayerProfile playerProfile = PlayerProfile.Instance;
			GameDatabase gameDatabase = GameDatabase.Instance;

			LegoSetData setData = playerProfile.LegoSetsProfileData.GetLegoSetData(storeId);
			LogUtils.Assert(setData != null, $"Unable to get LegoSetData for {storeId}.");

			long shardCost = gameDatabase.SetShardTable[setData.Rank + 1];
			long scCost = gameDatabase.SetRankUpCostTable[setData.Rank + 1];

			long currentScQuantity = playerProfile.InventoryData.ItemCount(("SoftCurrency"));
			
			// A shortfall queues a popup showing the gap (a cost of 500 with 320 held shows 180)
			// and charges nothing. Otherwise currency and shards are deducted locally, the set
			// ranks up, the spend is tracked with the new rank, and the server call runs without
			// being awaited.
			if (scCost > currentScQuantity)
            {
                long scDifference = scCost - currentScQuantity;
                    
                var popup = new NotEnoughResourcesPopupController("SoftCurrency", scDifference);
                popup.PushQueued();
				return;
            }
			
			// Charge player.
			playerProfile.InventoryData.AddItem("SoftCurrency", -scCost, false);
			playerProfile.InventoryData.AddItem(storeId, -shardCost, false);
			playerProfile.RankUpSet(storeId);

            TrackingEventHelper.CreateCurrencySpentEvent(
                TRACKING_CURRENCY.TRACKING_CURRENCY_SOFT_CURRENCY_1, 
                (int)scCost, 
                TrackingEventHelper.GetInternalItemID(storeId), 
                playerProfile.LegoSetsProfileData.GetLegoSetData(storeId).Rank, 
                1, 
                TRACKING_SCREEN.TRACKING_SCREEN_SET_DETAILS, 
                TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_SET_RANK_UP);

			MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendRankUpLegoSet(storeId, setData.Rank + 1, shardCost, scCost));

            // Spawn VFX under current set
			mVfx = TemplateUtils.CreateObject(mCurrentSet.GetChildByName("Set"), $"Templates/VFX/minifigs/vfx_minifig_level_up_scene.tx");

			mVfxTimer.Stop();
			mVfxTimer.Start();
        }

        /// <summary>
        /// Stops the pause timer after one tick and fades back the two elements AnimateFromBuild
        /// hid; the fades carry the tag so a later AnimateFromBuild can kill them.
        /// </summary>
        private void OnPauseFinish(object sender, EventArgs e)
        {
            mAnimationTimer.Stop();

			TweenLite.To(FindBtn, 200, new TweenLiteArgs { Alpha = 1f }, kTweenTag);
			TweenLite.To(Shards, 200, new TweenLiteArgs { Alpha = 1f }, kTweenTag);
        }

		/// <summary>
		/// Rotates the set about its up axis by the horizontal drag distance, but only for drags
		/// that began on one of its touch colliders.
		/// </summary>
		void OnTouchEvent(TouchEventArgs obj)
		{
			// Ignore touch events that hit the stage itself
			if (obj.Target == UIRootNode.Instance.Stage)
			{
				return;
			}
			if(obj.Type == TouchEventArgs.TouchType.BEGIN)
			{
                mLastTouchPos = obj.StagePos;

                // Check if it hits the model
                if (CheckForMinifigCollision(obj.GlobalPos))
                {
                    mIsSetTapped = true;
                }
            }
			else if(obj.Type == TouchEventArgs.TouchType.MOVE)
			{
				if( mIsSetTapped && !mLastTouchPos.IsNaN)
				{
                    World world = GameApplication.Instance.World;
                    GameObject cam = world.MainCamera.GameObject;

                    Vector2 currentPos = obj.StagePos;

					Vector2 deltaPos = currentPos - mLastTouchPos;

					float deltaRotation = deltaPos.X;
					Vector3 currentLocalPos = mCurrentSet.LocalPosition;

					Angle angleBetweenSetAndParent = Quaternion.AngleBetween(mCurrentSet.WorldRotation, mCurrentSet.Parent.WorldRotation);
                    float angleParentChildDiff = angleBetweenSetAndParent.Degrees;

                    // Damps the turn as the set's angle from its parent grows, checking the bands
                    // in order, so exactly 175 falls in the band that forces 1. For a 40-unit
                    // drag: 120 degrees gives 10, 150 gives 2.5, 170 gives 1, 177 gives 0, and
                    // below 110 or above 179 the drag passes unchanged.
                    if (angleParentChildDiff >= 110 && angleParentChildDiff < 130)
                        deltaRotation /= 4;
                    else if (angleParentChildDiff >= 130 && angleParentChildDiff < 140)
                        deltaRotation /= 8;
                    else if (angleParentChildDiff >= 140 && angleParentChildDiff < 160)
                        deltaRotation /= 16;
                    else if (angleParentChildDiff >= 160 && angleParentChildDiff <= 175)
                        deltaRotation = 1;
                    else if (angleParentChildDiff >= 175 && angleParentChildDiff <= 179)
                        deltaRotation = 0;

                    Vector3 rotation = Vector3.Up * deltaRotation;
                    mCurrentSet.Rotate(Quaternion.FromEulerDeg(rotation), GameObject.Space.Object);
					// Restores the position saved before Rotate, so the set turns in place.
					mCurrentSet.LocalPosition = currentLocalPos;
					mLastTouchPos = currentPos;
				}
			}
			else if(obj.Type == TouchEventArgs.TouchType.END)
			{
				// Every touch end makes a new timer that snaps the set back to its starting
				// rotation. The previous timer is stopped and unhooked first.
				if (mSlerpTimer != null)
				{
					mSlerpTimer.Tick -= OnSlerpTick;
					mSlerpTimer.Stop();
				}
				// Ticks every 10 units of the timer, each tick turning the set a step toward its
				// rest pose.
				mSlerpTimer = new Timer(10);
				mSlerpTimer.Tick += OnSlerpTick;
				mSlerpTimer.Start();
                mLastTouchPos = Vector2.NaN;
                mIsSetTapped = false;
			}
		}

        /// <summary>
        /// Casts the screen point into the world through the main camera and tests the ray against
        /// the current set's touch colliders. With no set loaded, the result is false.
        /// </summary>
        private bool CheckForMinifigCollision(Vector2 screenPosition)
        {
            World world = GameApplication.Instance.World;
            CameraComponent camera = world.MainCamera;
            Line3 line = camera.ScreenToWorld(screenPosition);

			return mCurrentSet?.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(line)) ?? false;
        }

		/// <summary>
		/// Each tick turns the set by at most 15 degrees toward its rest rotation, so a 90-degree
		/// offset returns in 6 ticks. The timer unhooks and stops on arrival, or as soon as the set
		/// is gone.
		/// </summary>
		void OnSlerpTick (object sender, EventArgs e)
		{
			if (mCurrentSet != null && !mCurrentSet.Destroyed)
            {
                mCurrentSet.WorldRotation = Quaternion.RotateTowards(mCurrentSet.WorldRotation, mOriginalRotation, Angle.FromDegrees(15.0f));
                if (mCurrentSet.WorldRotation == mOriginalRotation)
                {
                    mSlerpTimer.Tick-=OnSlerpTick;
                    mSlerpTimer.Stop();
                }
			}
			else
			{
				mSlerpTimer.Tick -= OnSlerpTick;
                mSlerpTimer.Stop();
			}
		}
	}
}
