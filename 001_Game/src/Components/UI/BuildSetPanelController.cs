/*
 * Drives a right-anchored HUD side panel that shows a set's first ability, its shard progress and
 * either a build or a find button, and slides it in and out with a tween. The constructor only
 * creates the view; Init must follow to put it on the HUD layer, wire the three buttons and start
 * hidden. SetData fills the panel for one store id but leaves the build button disabled until
 * OnAsyncSetLoaded is called, after which a build tap raises OnBuildRequested with that id. Show
 * hooks stage resizes to stretch the background, Hide unhooks them, and OnDestroy undoes Init.
 */
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.BuildPanel;
using System;
using UserInterface;
using static Game.Components.UI.SidePanelController;
using static UserInterface.UIUtils;

namespace Game.Components.UI {
    public class BuildSetPanelController<T> : SidePanelControllerBase<T> where T : struct, IConvertible {
        /// <summary>
        /// Raised by the build button tap with the store id last passed to SetData.
        /// </summary>
        public event Action<string> OnBuildRequested;

        /// <summary>
        /// The panel type goes through object so it can be returned as T; the unboxing cast fails
        /// at run time if T cannot hold that value.
        /// </summary>
        public override T Type => (T)(object)SetDetailsMenuController.PanelType.BuildSet;

        /// <summary>
        /// Store id of the set currently shown, read later by the find and build handlers.
        /// </summary>
        private string mStoreId;
        private SwfBuildPanelMenuView mView;
        /// <summary>
        /// The running slide tween; Show, Hide and OnDestroy kill it first so an older slide stops
        /// moving the view.
        /// </summary>
        private TweenLite mAnimationTween;
        /// <summary>
        /// Set by SetData; it picks build or find as the visible button and decides whether
        /// OnAsyncSetLoaded plays the shine.
        /// </summary>
        protected bool bHasEnoughShards = false;

        public BuildSetPanelController() {
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfBuildPanelMenuView>();
        }

        public override void Init() {
            UIRootNode.Instance.AddToLayer(UILayer.Hud, mView);
            SetupLayout();

            mView.BuildBtn.TF.SetText(Localization.ENTRY.BUTTON_BUILD_SET);
            mView.FindBtn.TF.SetText(Localization.ENTRY.FIND_PAGES);

            mView.FindBtn.ButtonTap += OnFindShardPressed;
            mView.BuildBtn.ButtonTap += OnBuildButtonPressed;
            mView.CloseBtn.ButtonTap += OnCloseButtonPressed;

            // Starts off-screen and non-interactive without animating, so the panel only appears
            // through Show.
            Hide(false);
        }

        /// <summary>
        /// Pins the view to the bottom edge at FreemiumBarBtm and to the right edge, then centres
        /// the shard block and both buttons vertically with their offsets.
        /// </summary>
        public void SetupLayout() {
            mView.LegoAnchor(VerticalAnchor.BOTTOM, FreemiumBarBtm);
            mView.LegoAnchor(HorizontalAnchor.RIGHT, 0);

            mView.Shard.Anchor(VerticalAnchor.MIDDLE, 120.0f);
            mView.BuildBtn.Anchor(VerticalAnchor.MIDDLE, 20.0f);
            mView.FindBtn.Anchor(VerticalAnchor.MIDDLE, 20.0f);
        }

        /// <summary>
        /// Stretches the background from the top of the scaled bounds down to FreemiumBarBtm; the
        /// defaulted parameters let it act both as a StageResized handler and as a plain call from
        /// Show.
        /// </summary>
        private void ResizePanelToScreen(object sender = null, EventArgs e = null) {
            float fillHeight = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
            mView.BG.ResizeHeight(fillHeight);
        }

        public override void SetData(string storeId) {
            mStoreId = storeId;
            /// Set side panel data here.
            SetItem item = GameDatabase.Instance.TryGetSetItem(mStoreId);
            // Only the first ability of the set is used; a missing set leaves ability null, which
            // the assert reports.
            AbilityItem ability = item != null ? item.Abilities[0] : null;
            Common.LogUtils.Assert(ability != null, $"Unable to get ability info for set -> {mStoreId}.");

            // Ability Data
            mView.AbilityTitleTF.SetText(ability.NameLoc);
            mView.AbilityTypeTF.SetText(ability.Type.ToString());
            mView.AbilityShard.Placeholder.SwapImage(item.GetFullIconImagePath());

            mView.BuildBtn.Highlighted = true;

            // Shard Counter
            long shardCount = PlayerProfile.Instance.InventoryData.ItemCount(mStoreId);
            // Required count is the entry at index 1 of SetShardTable; e.g. 30 owned against 25
            // required counts as enough, so build is shown and find is hidden.
            long shardsRequired = GameDatabase.Instance.SetShardTable[1];
            bHasEnoughShards = shardCount >= shardsRequired;

            GameDatabase db = GameDatabase.Instance;
            ShardDataContainer container = mView.Shard;

            mView.BuildBtn.Visible = bHasEnoughShards;
            // Disable BuildBtn (until all items are loaded) in order to not allow user to build unfinished set models.
            mView.BuildBtn.Disabled = true;

            mView.FindBtn.Visible = !bHasEnoughShards;

            container.ShardPlaceholder.SwapImage(item.GetFullShardImagePath());
            // Fills the progress bar and counter text from owned versus required.
            MinifigUIUtils.SetShardProgress(shardCount, shardsRequired, container.ShardProgress,
                container.ShardsTF, container.ShardProgress.Complete, container.ShardProgress.fillbar);

            SetLockedAbilityData(ability);
            // Tutorials tied to the set assemble screen are checked each time data is set.
            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.SetAssemble);
        }

        /// <summary>
        /// Called once the set's models have loaded; it is the counterpart to SetData, which leaves
        /// the build button disabled.
        /// </summary>
        public void OnAsyncSetLoaded() {
            // Enable BuildBtn (once set models are loaded) to allow user to build complete set models.
            mView.BuildBtn.Disabled = false;
            // Set SHINE animation, if required, only after BUILD button is sure to have items loaded.
            if(bHasEnoughShards) {
                mView.BuildBtn.PlayShineAnimation();
            }
        }

        /// <summary>
        /// Always shows one star on the strip, plus the first rank's description when there is one;
        /// the guard keeps a rankless ability from indexing an empty list after the assert.
        /// </summary>
        private void SetLockedAbilityData(AbilityItem ability) {
            MinifigUIUtils.SetRankOnStarStrip(mView.UnlockCondition.Stars, 1);
            mView.UnlockCondition.UnlocksAtTF.SetText(Localization.ENTRY.TITLE_UNLOCKS_AT);
            Common.LogUtils.Assert((ability.Ranks.Count > 0), $"Ability {ability.StoreId} doesn't have any ranks.");

            if (ability.Ranks.Count > 0) {
                AbilityRank rank = ability.Ranks[0];
                mView.UnlockCondition.DescriptionTF.AntiSpillType = AntiSpillType.WordWrap;
                mView.UnlockCondition.DescriptionTF.SetText(rank.DescriptionLoc);
            }
        }

        /// <summary>
        /// Moves the view to the viewport's right edge at alpha 0, at once or over a 250 ms tween,
        /// and runs callback at the end either way. Input and the resize handler are switched off
        /// immediately, even while the tween is still running.
        /// </summary>
        public override void Hide(bool animate, Action callback = null) {
            mAnimationTween?.Kill();
            Rectangle localViewport = UIRootNode.Instance.LocalViewport;
            float bottomHeight = 0;
            // Handle Freemium Bar position if present.
            if (FreemiumBarController.Instance != null) {
                bottomHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                localViewport.Height -= bottomHeight;
            }
            float finalY = localViewport.Width;

            if (animate) {
                mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs {
                    X = finalY, Alpha = 0,
                    OnComplete = (tween, param) => {
                        callback?.Invoke();
                    }
                });
            } else {
                mView.X = finalY;
                mView.Alpha = 0;
                callback?.Invoke();
            }

            mView.MouseEnabled = false;
            mView.MouseChildren = false;

            IsVisible = false;
            mView.Stage.StageResized -= ResizePanelToScreen;
        }

        /// <summary>
        /// Slides the view so its background ends at the viewport's right edge minus the right
        /// inset; e.g. a 1920 wide viewport, a 600 wide background and a 40 inset give X = 1280.
        /// </summary>
        public override void Show(bool animate, Action callback = null) {
            mAnimationTween?.Kill();
            Rectangle localViewport = UIRootNode.Instance.LocalViewport;
            float bottomHeight = 0;
            // Handle Freemium Bar position if present.
            if (FreemiumBarController.Instance != null) {
                bottomHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                localViewport.Height -= bottomHeight;
            }
            float finalX = localViewport.Width - mView.BG.Width - LayoutUtils.GetInsets().Right;

            if (animate) {
                // An animated show first snaps the view off-screen through a non-animated Hide,
                // which runs this callback at once, so the slide-in starts from the right edge.
                Hide(false, () => {
                    mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs {
                        X = finalX, Alpha = 1,
                        OnComplete = (tween, param) => {
                            callback?.Invoke();
                        }
                    });
                });
            } else {
                mView.X = finalX;
                mView.Alpha = 1;
                callback?.Invoke();
            }

            // Input is enabled right away, before an animated slide has finished.
            mView.MouseEnabled = true;
            mView.MouseChildren = true;

            IsVisible = true;
            // Hide removes this subscription, so each Show–Hide pair leaves no handler behind; the
            // direct call then matches the background to the current stage height.
            mView.Stage.StageResized += ResizePanelToScreen;
            ResizePanelToScreen();
        }

        private void OnFindShardPressed(object sender, EventArgs e) {
            GameStateManager gameStateManager = GameStateManager.Instance;
            // The state switch and the tracking event both happen only when a GameStateManager
            // exists.
            if (gameStateManager != null) {
                gameStateManager.GoToState(new GSResourceFinder(mStoreId));
                TrackingEventHelper.CreateFindFeatureAccessed(TRACKING_SCREEN.TRACKING_SCREEN_SET_DETAILS);
            }
        }

        private void OnBuildButtonPressed(object obj, EventArgs e) {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            OnBuildRequested?.Invoke(mStoreId);
        }
        
        private void OnCloseButtonPressed(object obj, EventArgs e) {
            GameSoundManager.Instance.PlaySound("play_menu_close");
            // Closing goes through RaiseCloseEvent from the base class instead of calling Hide
            // here.
            RaiseCloseEvent();
        }

        /// <summary>
        /// Reverses Init: removes the three button handlers and the resize handler, stops any tween
        /// and takes the view off the HUD layer.
        /// </summary>
        public override void OnDestroy() {
            mView.FindBtn.ButtonTap -= OnFindShardPressed;
            mView.BuildBtn.ButtonTap -= OnBuildButtonPressed;
            mView.CloseBtn.ButtonTap -= OnCloseButtonPressed;

            mView.Stage.StageResized -= ResizePanelToScreen;

            mAnimationTween?.Kill();

            UIRootNode.Instance.RemoveFromLayer(UILayer.Hud, mView);
        }
    }
}
