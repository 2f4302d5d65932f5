/*
 * Drives the side panel that previews and performs assembling or ranking up one minifig,
 * identified by a store id. SetData reads shard, currency and rank state, decides which of the
 * find, assemble and rank buttons show, and fills the stat list and the shard bar. The list pulls
 * each row from mListData through OnListItemSet. Show and Hide slide the view in from or out to
 * the right edge, and Show also registers tasks and a resize handler that Hide and OnDestroy
 * remove again. Pressing assemble or rank up changes the minifig through MinifigManagerComponent,
 * refreshes with SetData, then opens a popup whose completion returns to the minifig details
 * screen.
 */
using System;
using UserInterface;
using Ixtarex.Engine.UI.Layout;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Common;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Game.Utils;
using SwfInterface.RankUpPanel;

namespace Game.Components.UI
{
    public class RankUpPanelController<T> : SidePanelControllerBase<T> where T: struct, IConvertible
    {
        /// <summary>
        /// Unboxing through object only succeeds when T is MinifigDetailsMenuController.PanelType
        /// itself or its underlying integral type; any other T throws InvalidCastException.
        /// </summary>
        public override T Type => (T)(object)MinifigDetailsMenuController.PanelType.RankUp;

        /// <summary>
        /// Raised last in OnUpgradeComplete, after the freemium bar is restored and the details
        /// screen is requested.
        /// </summary>
        public Action OnCompleteUpgrade;
        /// <summary>
        /// Raised with the current store id when the find button is pressed, but only once a store
        /// id has been set.
        /// </summary>
        public Action<string> OnFindShard;

        /// <summary>
        /// IsMinifigLoaded looks in this room for the loaded model, and the rank-up popup is given
        /// the same room.
        /// </summary>
        private const string kDetailsRoomContent = "Templates/Rooms/MinifigDetailsRoomContents.tx";

        private SwfRankUpPanelMenuView mView;

        /// <summary>
        /// These forward to the view's children and yield null if mView is null.
        /// </summary>
        private FindButton FindBtn => mView?.FindBtn;
        private BigRankButton AssembleBtn => mView?.AssembleBtn;
        private BigRankButton RankBtn => mView?.RankBtn;
        private RankUpPanelStarsBar RankBar => mView?.RankBar;
        private RankUpList List => mView?.List;

        /// <summary>
        /// Set by SetData and read by every handler, so the buttons act on whichever minifig was
        /// last passed to SetData.
        /// </summary>
        private string mStoreId;
        /// <summary>
        /// Rows for the stat list, rebuilt by SetStats; OnListItemSet indexes into it.
        /// </summary>
        private List<RankPanelData> mListData;
        private TweenLite mAnimationTween;

        /// <summary>
        /// Holds tasks created in Show; Hide and OnDestroy cancel them, so none survive a hide or
        /// destroy.
        /// </summary>
        private readonly UpdaterGameTaskBatch mTaskBatch = new UpdaterGameTaskBatch();

        /// <summary>
        /// One stat row: Title is the label, Amount the value at the current growth and Added the
        /// change the previewed growth brings.
        /// </summary>
        public struct RankPanelData
        {
            public string Title;
            public double Amount;
            public double Added;
            public RankPanelData(string title)
            {
                Title = title;
                Amount = Added = 0;
            }
            public RankPanelData(string title, double amount, double added)
            {
                Title = title;
                Amount = amount;
                Added = added;
            }
        }

        /// <summary>
        /// Builds the view, sets fixed texts, wires the buttons and sets up the list with a
        /// vertical layout; the view is only added to a layer later, in Init.
        /// </summary>
        public RankUpPanelController() : base()
        {
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfRankUpPanelMenuView>();
            mView.RankBar.TF.SetText(Localization.ENTRY.CURRENT_RANK);
            mView.TitleTF.SetText(Localization.ENTRY.RANK_UP);
            FindBtn.TF.SetText(Localization.ENTRY.FIND_SHARDS);
            FindBtn.ButtonTap += OnFindShardPressed;
            AssembleBtn.ButtonTap += OnAssemblePressed;
            AssembleBtn.TF.SetText(Localization.ENTRY.BTN_BUILD_ME);
            AssembleBtn.SetupId();
            RankBtn.TF.SetText(Localization.ENTRY.RANK_UP);
            RankBtn.ButtonTap += OnRankUpPressed;
            // The close button plays a sound and raises the base close event; the panel itself is
            // not hidden here.
            mView.CloseBtn.ButtonTap += (x, y) => {
                GameSoundManager.Instance.PlaySound("play_menu_close");
                RaiseCloseEvent();
            };
            List.Init(typeof(RankUpListItem), new VerticalLayout(), true);
            // Rows are filled on demand through OnListItemSet, so mListData must be set before the
            // list asks for a row.
            List.OnItemSet += OnListItemSet;
        }

        /// <summary>
        /// Kills any slide tween and pending tasks and detaches the resize handler before the view
        /// leaves the menu layer, so no callback touches a removed view.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            mAnimationTween?.Kill();
            mTaskBatch.CancelAll();
            mView.Stage.StageResized -= ResizePanelToScreen;
            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mView);
        }

        /// <summary>
        /// Called per list row with an index into mListData. StatTF is marked unlocalized so the
        /// raw number is shown; the added text stays blank unless the increase is positive, e.g.
        /// Added 30 fills ADD_AMOUNT with 30, Added 0 shows nothing.
        /// </summary>
        private void OnListItemSet(MovieClip sender, int index)
        {
            RankUpListItem item = sender as RankUpListItem;
            RankPanelData data = mListData[index];
            item.TitleTF.SetText(data.Title);
            item.StatTF.IsLocalized = false;
            item.StatTF.SetText(data.Amount.ToString());
            item.AddedTF.SetText(data.Added > 0 ? Localization.ENTRY.ADD_AMOUNT : string.Empty, data.Added);
        }

        /// <summary>
        /// Adds the view to the menu layer, anchors it and snaps it off-screen without animation,
        /// so the panel starts hidden until Show is called.
        /// </summary>
        public override void Init()
        {
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mView);
            SetupLayout();
            Hide(false);
        }

        /// <summary>
        /// Anchors the panel's top just under the freemium bar at the right edge, and pins the
        /// shard block and the three buttons to the bottom at fixed offsets.
        /// </summary>
        public void SetupLayout()
        {
            mView.LegoAnchor(VerticalAnchor.TOP, FreemiumBarBtm);
            mView.LegoAnchor(HorizontalAnchor.Right, 0f);
            mView.Shard.Anchor(VerticalAnchor.BOTTOM, 120);
            mView.AssembleBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.FindBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.RankBtn.Anchor(VerticalAnchor.BOTTOM, 20);
        }

        /// <summary>
        /// Keeps the background filling the screen below the freemium bar, e.g. scaled height 1080
        /// with FreemiumBarBtm 120 gives a background 960 high. The default arguments let it be
        /// called directly as well as a StageResized handler.
        /// </summary>
        private void ResizePanelToScreen(object sender = null, EventArgs e = null)
        {
            float height = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
            mView.BG.ResizeHeight(height);
        }

        /// <summary>
        /// Refreshes the whole panel for one store id. A null unlocked minifig means it is not
        /// assembled yet; otherwise it exists and can rank up.
        /// </summary>
        public override void SetData(string storeId)
        {
            mStoreId = storeId;
            GameDatabase gameDB = GameDatabase.Instance;
            PlayerProfile profile = PlayerProfile.Instance;
            MinifigManagerComponent manager = MinifigManagerComponent.Instance;
            long currentShards = profile.InventoryData.ItemCount(mStoreId);
            MinifigData minifig = manager.GetUnlockedMinifigByStoreId(mStoreId);

            if (minifig is null)
            {
                AssembleBtn.TF.SetText(string.Empty);
                AssembleBtn.CostTF.SetText(string.Empty);
                AssembleBtn.CenteredTF.SetText(Localization.ENTRY.BTN_BUILD_ME);

                // Enough shards to assemble swaps the find button for a highlighted, shining
                // assemble button; e.g. 10 owned against a starting need of 10 shows assemble,
                // while 9 shows find.
                if (currentShards >= gameDB.GetMinifigStartingShards(mStoreId))
                {
                    FindBtn.Visible = false;
                    AssembleBtn.Visible = true;
                    AssembleBtn.Highlighted = true;
                    AssembleBtn.PlayShineAnimation(180);
                }
                else
                {
                    AssembleBtn.Visible = false;
                    FindBtn.Visible = true;
                }

                RankBtn.Visible = false;
                // For a locked minifig the preview compares the locked growth with that growth
                // raised by the starting rank, so Added shows what assembling grants; the star
                // strip shows zero stars.
                SetStats(MinifigGrowth.Locked, gameDB.GetMinifigStartingRank(storeId));
                MinifigUIUtils.SetRankOnStarStrip(mView.RankBar.Stars, 0);
                SetShardProgress(mStoreId, 1);
            }
            else
            {
                string softCurrencyImage = gameDB.TryGetCurrencyItem("SoftCurrency")?.GetFullImagePathWithStroke();
                int currentRank = minifig.Growth.Rank;
                long currentBalance = profile.InventoryData.ItemCount("SoftCurrency");
                // Price of the next rank: at rank 3 this looks up the cost for rank 4.
                long rankUpPrice = GetCurrencyRankUpMinifigRequirement(mStoreId, currentRank + 1);
                bool shardReq = currentShards >= manager.GetShardRequirement(storeId);
                bool balanceReq = currentBalance >= rankUpPrice;
                string priceString = GameApplication.Instance?.World?.GetLocalization()?.FormatNumber(rankUpPrice);
                // The cost is built as rich text with the soft currency icon placed before the
                // formatted price.
                RankBtn.CostTF.Text = $"<img style=\"vertical-align:top;\" src=\"{softCurrencyImage}\" width=\"45\", height=\"53\"> {priceString}";
                AssembleBtn.CenteredTF.SetText(string.Empty);
                AssembleBtn.Visible = false;
                // Shards decide which button shows: enough shards shows an enabled rank button,
                // too few shows find. Currency only decides the shine, so a player short of coins
                // still sees the rank button, just without the shine animation.
                FindBtn.Visible = !shardReq;
                RankBtn.Visible = shardReq;
                RankBtn.Highlighted = true;
                RankBtn.Disabled = !shardReq;

                if (!RankBtn.Disabled && balanceReq)
                {
                    RankBtn.PlayShineAnimation(180);
                }

                // An existing minifig previews one rank ahead of its current growth.
                SetStats(minifig.Growth, 1);
                MinifigUIUtils.SetRankOnStarStrip(mView.RankBar.Stars, currentRank);
                SetShardProgress(mStoreId, currentRank);
            }
        }

        /// <summary>
        /// Moves the view's left edge to the viewport's right edge, just off-screen, and fades
        /// alpha to 0 over 250 ms or at once. Input, tasks and the resize handler are switched off
        /// right away rather than when the tween ends; the callback fires on completion or
        /// immediately.
        /// </summary>
        public override void Hide(bool animate, Action callback = null)
        {
            mAnimationTween?.Kill();

            Rectangle usableViewport = UIRootNode.Instance.LocalViewport;
            float tbHeight = 0;
            if(FreemiumBarController.Instance != null)
            {
                tbHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                usableViewport.Height -= tbHeight;
            }

            float hiddenPos = usableViewport.Width;

            if (animate)
            {
                mAnimationTween = TweenLite.To(mView, 250,new TweenLiteArgs
                {
                    X = hiddenPos,
                    Alpha = 0,
                    OnComplete = (tween, param) => { callback?.Invoke(); },
                });
            }
            else
            {
                mView.X = hiddenPos;
                mView.Alpha = 0;
                callback?.Invoke();
            }

            mView.MouseEnabled = false;
            mView.MouseChildren = false;
            IsVisible = false;
            mTaskBatch.CancelAll();
            mView.Stage.StageResized -= ResizePanelToScreen;
        }

        /// <summary>
        /// Slides the panel so its right side sits at the viewport's right inset, e.g. width 1920,
        /// background 500 and inset 0 give X 1420.
        /// </summary>
        public override void Show(bool animate, Action callback = null)
        {
            mAnimationTween?.Kill();

            Rectangle usableViewport = UIRootNode.Instance.LocalViewport;
            float tbHeight = 0;
            if (FreemiumBarController.Instance != null)
            {
                tbHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                usableViewport.Height -= tbHeight;
            }

            if (animate)
            {
                float visiblePos = usableViewport.Width - mView.BG.Width - LayoutUtils.GetInsets().Right;
                // Hide(false) also clears IsVisible, cancels tasks and detaches the resize
                // handler; Show sets all three up again further down, so this call must come
                // before them.
                Hide(false); // reset the animation
                mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs
                {
                    X = visiblePos,
                    Alpha = 1,
                    OnComplete = (tween, param) => { callback?.Invoke(); },
                });
            }
            else
            {
                float visiblePos = usableViewport.Width - mView.BG.Width - LayoutUtils.GetInsets().Right;
                mView.X = visiblePos;
                mView.Alpha = 1;
                callback?.Invoke();
            }

            mView.MouseEnabled = true;
            mView.MouseChildren = true;
            IsVisible = true;

            // While the details room has no loaded model every button is disabled, so assembling
            // or ranking up cannot start before the popup's model is there.
            mTaskBatch.Create(a => {
                AssembleBtn.Disabled = !IsMinifigLoaded();
                RankBtn.Disabled = !IsMinifigLoaded();
                FindBtn.Disabled = !IsMinifigLoaded();
            });

            // Assembly tutorials start at once when the model is loaded; otherwise the tutorial is
            // preloaded and its start is left to a task that checks for the model, no active
            // tutorial and no open popup.
            if (!IsMinifigLoaded())
            {
                TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.MinifigAssembly, true, null);
                mTaskBatch.Create(a => {
                    if (!TutorialManager.Instance.IsTutorialActive && IsMinifigLoaded() && UIPopupManager.Instance?.ActivePopupCount == 0)
                    {
                        TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.MinifigAssembly);
                    }
                });
            }
            else
            {
                TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.MinifigAssembly);
            }

            // Subscribed here and removed in Hide and OnDestroy; the direct call sizes the
            // background for the current screen.
            mView.Stage.StageResized += ResizePanelToScreen;
            ResizePanelToScreen();
        }

        /// <summary>
        /// Assembles the minifig. The growth read after activation is the new state and
        /// MinifigGrowth.Locked stands for the state before, so the popup shows assembling as a
        /// rise from locked. SetData runs first so the panel switches to the unlocked layout.
        /// </summary>
        private void ActivateMinifig()
        {
            bool activated = MinifigManagerComponent.Instance.TryActivateMinifig(mStoreId);
            LogUtils.Assert(activated, $"Unable to activate up {mStoreId}.");
            if (activated)
            {
                MinifigGrowth oldStats = MinifigManagerComponent.Instance?.GetUnlockedMinifigByStoreId(mStoreId).Growth;
                GameSoundManager.Instance.PlaySound("play_menu_select");
                SetData(mStoreId);
                RaiseUpdateEvent();
                TryShowRankUpPopup(MinifigGrowth.Locked, oldStats);
            }
        }

        /// <summary>
        /// Opens the rank-up popup only when the model is loaded in the details room, otherwise
        /// returns false. Before pushing, all menus are popped and the freemium bar hidden;
        /// OnUpgradeComplete shows the bar again when the popup reports completion.
        /// </summary>
        private bool TryShowRankUpPopup(MinifigGrowth oldStats, MinifigGrowth newStats)
        {
            if (IsMinifigLoaded())
            {
                var popup = new MinifigRankUpPopupController(mStoreId, newStats, oldStats);
                popup.SetRoom(kDetailsRoomContent);
                popup.OnRankUpComplete += OnUpgradeComplete;
                HideAllUI();
                popup.PushOnTop(new PopupPushParams{ RequiresOverlay = false, BlurScreen = false, AnimatePopUp = false, });
                return true;
            }
            return false;
        }

        private void HideAllUI()
        {
            UIMenuManager.Instance.PopAll();
            FreemiumBarController.Instance.Visible = false;
        }

        /// <summary>
        /// Rows are rebuilt before DataLength is set, so rows requested because of the new length
        /// read the new mListData.
        /// </summary>
        private void SetStats(MinifigGrowth growth, int rankDifference = 1)
        {
            mListData = GetAttributes(growth, rankDifference);
            List.DataLength = mListData.Count;
        }

        /// <summary>
        /// Shows owned against required shards on the fill bar and text, and swaps in the item
        /// image for storeId.
        /// </summary>
        private void SetShardProgress(string storeId, int rank)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            GameDatabase gameDB = GameDatabase.Instance;
            long currentAmount = profile.InventoryData.ItemCount(storeId);
            long requiredAmount = MinifigManagerComponent.Instance.GetShardRequirement(storeId);
            ShardDataContainer shardData = mView.Shard;

            MinifigUIUtils.SetShardProgress(currentAmount, requiredAmount, shardData.ShardProgress,
                    shardData.ShardsTF, shardData.ShardProgress.Complete, shardData.ShardProgress.fillbar);

            shardData.ShardPlaceholder.SwapImage(gameDB.GetItemImage(storeId), UIUtils.MovieClipScaleMode.ConstrainAll);
        }

        private void OnFindShardPressed(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(mStoreId))
            {
                OnFindShard?.Invoke(mStoreId);
            }
        }

        private void OnAssemblePressed(object sender, EventArgs e)
        {
            ActivateMinifig();
        }

        /// <summary>
        /// The stats before are built before TryRankUpMinifig runs and the stats after are read
        /// from minifig.Growth afterwards, and both go to the popup. Nothing happens when the model
        /// is not loaded.
        /// </summary>
        private void OnRankUpPressed(object sender, EventArgs e)
        {
            if (IsMinifigLoaded())
            {
                MinifigData minifig = MinifigManagerComponent.Instance?.GetUnlockedMinifigByStoreId(mStoreId);
                MinifigGrowth oldStats = new MinifigGrowth(minifig.Growth);
                bool rankedUp = MinifigManagerComponent.Instance.TryRankUpMinifig(mStoreId);
                LogUtils.Assert(rankedUp, $"Unable to rank up {mStoreId}.");
                if (rankedUp)
                {
                    MinifigGrowth newStats = minifig.Growth;
                    SetData(mStoreId);
                    RaiseUpdateEvent();
                    TryShowRankUpPopup(oldStats, newStats);
                }
            }
        }

        /// <summary>
        /// The back key is treated as finishing the popup.
        /// </summary>
        public void OnBackKeyPressed()
        {
            OnUpgradeComplete();
        }

        /// <summary>
        /// Shows the freemium bar that HideAllUI hid, clears the manager's completable flag and
        /// reopens details for this minifig if the collection state exists, then raises
        /// OnCompleteUpgrade.
        /// </summary>
        private void OnUpgradeComplete()
        {
            FreemiumBarController.Instance.Visible = true;
            MinifigManagerComponent.Instance.mIsCompletable = false;
            GameStateManager gameStateManager = GameStateManager.Instance;
            gameStateManager.GetState<GSMinifigCollection>()?.ShowMinifigDetails(mStoreId);
            OnCompleteUpgrade?.Invoke();
        }

        #region Stat Calculations
        /// <summary>
        /// TryGetValue's result is ignored, so the out value is returned whether or not the rank
        /// has an entry.
        /// </summary>
        private long GetCurrencyRankUpMinifigRequirement(string storeId, int rank)
        {
            GameDatabase.Instance.MinifigRankUpCostTable.TryGetValue(rank, out long cost);
            return cost;
        }

        /// <summary>
        /// Evaluates the calculator at the given growth and at a copy whose rank is raised by
        /// rankDifference. Only MaxHP, Attack and Defence are taken from the primary stats, in list
        /// order, and a power row goes last; e.g. Attack 120 now and 150 at the simulated rank
        /// gives Amount 120 and Added 30.
        /// </summary>
        private List<RankPanelData> GetAttributes(MinifigGrowth growth, int rankDifference)
        {
            IMinifigAttributesCalculator calculator = GameDatabase.Instance.GetMinifigAttributesCalculator(mStoreId);

            MinifigGrowth simulatedGrowth = new MinifigGrowth(growth);
            simulatedGrowth.Rank += rankDifference;
            MinifigAttributes currentStats = calculator.GetAttributes(growth);
            MinifigAttributes newStats = calculator.GetAttributes(simulatedGrowth);

            List<RankPanelData> attributes = new List<RankPanelData>();

            MinifigAttributes.PrimaryStats.ForEach(a => {
                if (a == MinifigAttributeId.MaxHP || a == MinifigAttributeId.Attack || a == MinifigAttributeId.Defence)
                {
                    double current = currentStats[a];
                    double increment = newStats[a] - current;
                    attributes.Add(new RankPanelData(a.LocName() ?? "", current, increment));
                }
            });

            double powerLvl = calculator.GetPowerLevel(currentStats);
            double powerIncr = calculator.GetPowerLevel(newStats) - powerLvl;
            string powerStr = Localization.ENTRY.STAT_POWER;
            attributes.Add(new RankPanelData(powerStr ?? "", powerLvl, powerIncr));

            return attributes;
        }

        /// <summary>
        /// True only when the details room exists, has a child named MinifigNode and that node has
        /// at least one child, meaning a model is attached.
        /// </summary>
        private bool IsMinifigLoaded()
        {
            if (MultiPurposeRoomController.Instance.Exists(kDetailsRoomContent))
            {
                GameObject node = MultiPurposeRoomController.Instance.GetRoom(kDetailsRoomContent)?.GetChildByName("MinifigNode");
                if (node != null)
                {
                    return node.Children.Count() > 0;
                }
            }
            return false;
        }
        #endregion
    }
}
