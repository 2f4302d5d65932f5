/*
 * Drives the minifig collection screen: it builds a list of playable minifigs, shows them as cards
 * in a scrolling grid, lets the player filter and sort through two popups, and opens a details
 * state for a tapped card. The list calls OnItemSet for each card it shows, and every data index
 * it reports points into mFilteredListMfs. Filtering restarts from mFullListMfs and then
 * re-applies the current sort, with staggered tweens animating cards out and back in. A nested
 * controller pulses locked cards whose shards are full, and being popped runs Cleanup, which
 * unhooks events and kills tweens.
 */
namespace Game.Components.UI
{
    using System.Collections.Generic;
    using System.Linq;
    using Common;
    using Game.Components.UI.Data;
    using Game.Components.Notifications;
    using Game.Localization;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Animation.Tween;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Layout;
    using SwfInterface.MinifigCollectionMenuView;
    using TweenMax = UserInterface.TweenMax;
    using CSScrollEventArgs = UserInterface.CSScrollEventArgs;
    using SwfCheckBox = UserInterface.SwfCheckBox;
    using SwfMovieClip = SwfInterface.SwfMovieClip;
    using SwfNotificationClip = UserInterface.SwfNotificationClip;
    using SwfScrollableList = SwfInterface.SwfScrollableList;
    using SwfTextfield = SwfInterface.SwfTextfield;
    using TweenDelegate = UserInterface.TweenDelegate;
    using TweenLite = UserInterface.TweenLite;
    using TweenLiteArgs = UserInterface.TweenLiteArgs;
    using ITween = UserInterface.ITween;
    using UIUtils = UserInterface.UIUtils;
    using IUIView = UserInterface.IUIView;
    using PopupPushParams = UserInterface.PopupPushParams;

    [AssociatedView(typeof(SwfInterface.MinifigCollectionMenuView.SwfMinifigCollectionMenuView))]
    public class MinifigCollectionMenuController : MenuController
    {
        /// <summary>
        /// Used as the popup id for the filter popup and, in OnCheckBoxSelected, to tell which
        /// popup a selection came from.
        /// </summary>
        public static string kFilterId = "Filter";
        public static string kSortId = "Sort";

        /// <summary>
        /// Tween durations and delays below are passed straight to TweenLite.To alongside
        /// kTweenTag.
        /// </summary>
        private const int kAnimateInTime = 200;
        private const int kAnimateOutTime = 100;
        /// <summary>
        /// Vertical distance a card moves while fading out or in.
        /// </summary>
        private const int kListItemAnimationShift = 63;
        private const int kInBetweenDelay = 25;
        /// <summary>
        /// Every list item tween is created with this tag, so TweenMax.KillAllByTag stops them all
        /// in one call before a new wave or on Cleanup. The assemble pulse tweens are created
        /// without it and tracked separately.
        /// </summary>
        public const int kTweenTag = 23935928;

        private const string kUnlockedFrameLabel = "Unlocked";
        private const string kLockedFrameLabel = "Locked";

        protected SwfMinifigCollectionMenuView mView;
        /// <summary>
        /// Needs Init(this) before any card is set, because it looks cards up through this
        /// controller's list.
        /// </summary>
        private MinifigAssembleAnimationController AssembleAnimController = new MinifigAssembleAnimationController();

        /// <summary>
        /// Holds every playable minifig; mFilteredListMfs is derived from it and is the list all
        /// data indices refer to. After RefreshAllMinifigs both fields point at the same list
        /// instance until a filter is applied.
        /// </summary>
        protected List<CollectionMinifigUIData> mFullListMfs = new List<CollectionMinifigUIData>();
        protected List<CollectionMinifigUIData> mFilteredListMfs = new List<CollectionMinifigUIData>();

        private TotalAwesomenessViewController mAwesomenessViewController = new TotalAwesomenessViewController();
        protected FilterSortPopupController mFilterPopup = new FilterSortPopupController(kFilterId, BattleFilterType.All.ToString());
        protected FilterSortPopupController mSortPopup = new FilterSortPopupController(kSortId, MinifigSortingType.All.ToString());

        /// <summary>
        /// Remembered so a later filter or refresh re-applies the sort the player last chose.
        /// </summary>
        private MinifigSortingType SortType { get; set; } = MinifigSortingType.All;
        /// <summary>
        /// Index into mFilteredListMfs of the card last opened, used by OnOpenNextMinifigCard to
        /// step and wrap.
        /// </summary>
        protected int SelectedMinifigIndex { get; set; } = 0;

        /// <summary>
        /// Notification Properties
        /// </summary>
        private List<ItemIdNotificationData> MinifigRankUpNotifications { get; set; }
        /// <summary>
        /// These four caches are read by SetNotificationState for every card and replaced in
        /// OnNotificationChangedEvent; SetupNotifications must fill them before cards are set.
        /// </summary>
        private List<ItemIdNotificationData> MinifigAbilityRankUpNotifications { get; set; }
        private List<ItemIdNotificationData> MinifigGearEquipNotifications { get; set; }
        private List<ItemIdNotificationData> MinifigGearUpNotifications { get; set; }

        /// <summary>
        /// These return null once Cleanup has cleared mView.
        /// </summary>
        private FilterSortCheckBox SortButton => mView?.SortBtn;
        private FilterSortCheckBox FilterButton => mView?.FilterBtn;
        private MinifigCollectionList MinifigsList => mView?.MinifigList;

        /// <summary>
        /// Passed to AddRoleFilters so these tags get no filter entry; subclasses may supply
        /// another list through the protected setter.
        /// </summary>
        public virtual IReadOnlyList<string> IgnoredFilterTags { get; protected set; } = new List<string>()
        {
            MinifigTags.kMinifigsTag,
            MinifigTags.kPlaceholderTag,
        };

        public virtual IReadOnlyList<ThemeID> IgnoredFilterThemes { get; protected set; } = new List<ThemeID>()
        {
            ThemeID.None,
        };

        /// <summary>
        /// AddGenericFilters turns this list and AvailabilityFilterList into one filter category
        /// each, so each entry becomes one checkbox.
        /// </summary>
        public virtual IReadOnlyList<BattleFilterType> AllFilterList { get; protected set; } = new List<BattleFilterType>()
        {
            BattleFilterType.All,
        };

        public virtual IReadOnlyList<BattleFilterType> AvailabilityFilterList { get; protected set; } = new List<BattleFilterType>()
        {
            BattleFilterType.Available,
            BattleFilterType.Locked,
        };

        public FilterSortCheckBox GetSortButton()
        {
            return SortButton;
        }

        public FilterSortCheckBox GetFilterButton()
        {
            return FilterButton;
        }

        /// <summary>
        /// The order matters: the animation controller is initialised and the notification lists
        /// cached before the list is set up, because setting a card reads both.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfMinifigCollectionMenuView;

            mView.Anchor(HorizontalAnchor.CENTER);
            mView.Anchor(VerticalAnchor.MIDDLE);

            AssembleAnimController.Init(this);
            MinifigsList.OnItemSet += OnItemSet;

            mView.Stage.StageResized += OnStageResize;
            mView.Pop += OnViewPopped;

            // Both filter and sort popups are filled here, before the list is configured.
            InitFilterSortButtons();
            SetupNotifications();
            SetupMinifigList();
            UpdateListBounds();
            mAwesomenessViewController.Setup();
            mAwesomenessViewController.Show(kAnimateInTime);
        }

        private void OnStageResize(object sender, System.EventArgs e) => Resize();

        /// <summary>
        /// Sets the list height to the scaled UI height minus 100 while keeping its position and
        /// width; for a 1080 high UI the list becomes 980 high. The gradient mask is removed and
        /// added again so it matches the new bounds.
        /// </summary>
        private void Resize()
        {
            Rectangle uiBounds = UIRootNode.Instance.ScaledBounds;
            MinifigsList.OuterBounds = new Rectangle(MinifigsList.OuterBounds.X, MinifigsList.OuterBounds.Y, MinifigsList.OuterBounds.Width, uiBounds.Height - 100f);
            MinifigsList.RemoveMask();
            MinifigsList.AddGradientMask();
        }

        private void OnViewPopped(object sender, System.EventArgs e) => Cleanup();

        /// <summary>
        /// Every step guards against missing singletons or stage, so it can run on a partly
        /// torn-down view.
        /// </summary>
        private void Cleanup()
        {
            NotificationManager notificationManager = NotificationManager.Instance;
            if (notificationManager != null)
            {
                notificationManager.NotificationChanged -= OnNotificationChangedEvent;
            }

            TweenMax.KillAllByTag(kTweenTag);

            if (mView?.Stage != null)
            {
                mView.Stage.StageResized -= OnStageResize;
            }

            // Cleared before the animation controller cleans up; after this its card lookups go
            // through a null list and return null.
            mView = null;
            AssembleAnimController.Cleanup();
            mAwesomenessViewController.Cleanup();
        }

        private CollectionMinifigUIData GetItemDataByIndex(int index)
        {
            return mFilteredListMfs[index];
        }

        /// <summary>
        /// Cards are ordered by Y then X so the stagger runs row by row, left to right. Card i
        /// slides down by kListItemAnimationShift and fades out after i * kInBetweenDelay ms; with
        /// four cards the delays are 0, 25, 50 and 75. Only the last card's tween carries
        /// onComplete, so the callback fires once, after the whole wave.
        /// </summary>
        public void AnimateOutAllItems(TweenDelegate onComplete = null)
        {
            List<DisplayObject> items = MinifigsList.List.GetDisplayedItems().OrderBy(d => d.Y).ThenBy(d => d.X).ToList();
            if (items.Count == 0)
            {
                // With no cards there is nothing to wait for, so the callback runs at once with
                // null arguments.
                onComplete?.Invoke(null, null);
                return;
            }
            TweenMax.KillAllByTag(kTweenTag);
            for (int i = 0; i < items.Count; i++)
            {
                TweenLite.To(items[i], kAnimateOutTime, new TweenLiteArgs(y: items[i].Y + kListItemAnimationShift, alpha: 0, delay: i * kInBetweenDelay)
                {
                    OnComplete = (i == items.Count - 1) ? onComplete : null
                }, kTweenTag);
            }
        }

        /// <summary>
        /// Each card is first pushed down and made transparent, then tweened back to its resting Y
        /// at full alpha. The extra kAnimateInTime delay holds the wave back; card 2 starts after
        /// 200 + 2 * 25 = 250 ms.
        /// </summary>
        public void AnimateInAllItems()
        {
            List<DisplayObject> items = MinifigsList.List.GetDisplayedItems().OrderBy(d => d.Y).ThenBy(d => d.X).ToList();
            TweenMax.KillAllByTag(kTweenTag);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Y += kListItemAnimationShift;
                items[i].Alpha = 0;

                TweenLite.To(items[i], kAnimateInTime, new TweenLiteArgs(y: items[i].Y - kListItemAnimationShift, alpha: 1,
                    delay: kAnimateInTime + i * kInBetweenDelay), kTweenTag);
            }
        }

        /// <summary>
        /// Expects the cards to sit where AnimateOutAllItems left them, already shifted down, so it
        /// only moves them back up without shifting them again first. Unlike AnimateInAllItems it
        /// starts without the extra delay and passes onComplete to the last card.
        /// </summary>
        private void AnimateInAllItemsFromOut(TweenDelegate onComplete = null)
        {
            List<DisplayObject> items = MinifigsList.List.GetDisplayedItems().OrderBy(d => d.Y).ThenBy(d => d.X).ToList();
            TweenMax.KillAllByTag(kTweenTag);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Alpha = 0;

                TweenLite.To(items[i], kAnimateInTime, new TweenLiteArgs(y: items[i].Y - kListItemAnimationShift, alpha: 1,
                    delay: i * kInBetweenDelay)
                {
                    OnComplete = (i == items.Count - 1) ? onComplete : null
                }, kTweenTag);
            }
        }

        /// <summary>
        /// Stretches the list and its container from their own Y down to the bottom of the view's
        /// local viewport.
        /// </summary>
        private void UpdateListBounds()
        {
            Rectangle outerBounds = MinifigsList.OuterBounds;
            outerBounds.Height = mView.LocalViewport.Height - MinifigsList.Y;
            MinifigsList.OuterBounds = outerBounds;
            mView.MinifigList.mc_container.Height = mView.LocalViewport.Height - mView.MinifigList.Y;
        }

        /// <summary>
        /// A minifig is kept only if it exists, has a non-null HiddenTags collection and that
        /// collection lacks the non-playable tag; null entries are skipped. Each kept one becomes a
        /// fresh UI data object built from its store id.
        /// </summary>
        protected virtual List<CollectionMinifigUIData> GetMinifigListData()
        {
            List<CollectionMinifigUIData> returnList = new List<CollectionMinifigUIData>();
            GameDatabase gdb = GameDatabase.Instance;
            PlayerProfile pp = PlayerProfile.Instance;
            LogUtils.Assert(gdb != null, "Unable to get Game Database");
            LogUtils.Assert(pp != null, "Unable to get Player Profile");
            gdb.TryGetAllMinifigItems().ForEach(mf =>
            {
                if (mf?.HiddenTags != null && !mf.HiddenTags.Contains(MinifigTags.kNonPlayableTag))
                {
                    CollectionMinifigUIData uiData = new CollectionMinifigUIData(mf.StoreId);
                    returnList.Add(uiData);
                }
            });
            return returnList;
        }

        private void SetupMinifigList()
        {
            // Cards fill rows horizontally with no spacing between cells.
            GridLayout gridLayout = new GridLayout
            {
                Orientation = GridLayout.GridLayoutOrientation.horizontal,
                CellWidth = 0.2f,
                HSpacing = 0.0f,
                VSpacing = 0.0f
            };

            MinifigsList.Init(typeof(CollectionMinifigButton), gridLayout, false);
            mView.Fade.Visible = false;

            MinifigsList.OnItemTapped += OnListTap;
            MinifigsList.OnScroll += OnListScroll;
            // Sizes the list once now; later stage resizes call it again through OnStageResize.
            Resize();
        }

        /// <summary>
        /// Reloads all data, drops any active filter, and re-applies the current sort without
        /// animation before telling the list how many entries it now has.
        /// </summary>
        public void RefreshAllMinifigs()
        {
            mFullListMfs = GetMinifigListData();
            mFilteredListMfs = mFullListMfs;
            InternalSortOn(SortType, false);
            MinifigsList.DataLength = mFilteredListMfs.Count;
        }

        /// <summary>
        /// Does nothing when the minifig is not in the filtered list. Otherwise its data is
        /// refreshed through mFullListMfs, and the card is redrawn only if the list currently has a
        /// button for that data index.
        /// </summary>
        public void RefreshMinifig(string storeId)
        {
            CollectionMinifigUIData mfUIData = mFilteredListMfs.Find(d => d.StoreId == storeId);
            if (mfUIData == null) return;
            mFullListMfs.Find(d => d.StoreId == storeId)?.RefreshData();
            int idx = mFilteredListMfs.IndexOf(mfUIData);

            if (mView != null)
            {
                CollectionMinifigButton btn = MinifigsList.GetItemAtDataIndex(idx) as CollectionMinifigButton;
                if (btn != null)
                {
                    SetListItem(btn.MinifigCard, idx);
                }
            }
        }

        /// <summary>
        /// A card is ready to assemble when the minifig is still locked and its shard progress is
        /// at least 100. Such a card shows the assemble title in place of its power, is drawn
        /// unlocked at full alpha, and joins the pulse animation. A locked card that is not ready
        /// shows the lock, the locked frame at 0.75 alpha, and hides power, level, stars and gear.
        /// </summary>
        protected virtual void SetListItem(MinifigCollectionCardMovieClip item, int dataIndex)
        {
            CollectionMinifigUIData data = mFilteredListMfs[dataIndex];
            bool isReadyToAssemble = data.IsLocked && data.ShardProgress >= 100;

            item.PowerTab.PowerTF.TextColor = isReadyToAssemble ? 0xd0fd1eu : 0xf0c350u;
            item.Minifig.Image.SwapImage(data.ImageId, UIUtils.MovieClipScaleMode.ConstrainAll);
            item.MinifigNameTF.SetText(data.LocNameId);
            item.LevelTF.SetText(data.Level);
            MinifigUIUtils.SetRankOnStarStrip(item.StarStrip, data.Rank);
            if (isReadyToAssemble)
            {
                item.PowerTab.PowerTF.SetText(ENTRY.TITLE_ASSEMBLE);
            }
            else
            {
                item.PowerTab.PowerTF.SetText(data.Power);
            }
            item.OverlayMax.Visible = data.Rank >= 7;

            // The gear rank frame is one less than the gear level, so gear level 1 selects frame
            // 0.
            item.GearRank.GotoAndStop(data.GearLevel - 1);

            // Resets the card to its init frame and stops its pulse tween, so animation state from
            // an earlier binding of this clip does not carry over to the new entry.
            AssembleAnimController.ClearAnimsFromItem(item);

            item.Minifig.GotoAndStop((data.IsLocked && !isReadyToAssemble) ? kLockedFrameLabel : kUnlockedFrameLabel);

            item.Minifig.Alpha = (data.IsLocked && !isReadyToAssemble) ? 0.75f : 1f;

            item.Lock.Visible = data.IsLocked && !isReadyToAssemble;
            item.PowerTab.Visible = isReadyToAssemble || !data.IsLocked;
            item.LevelTF.Visible = !data.IsLocked;
            item.LevelBacker.Visible = !data.IsLocked;
            item.StarStrip.Visible = !data.IsLocked;
            item.GearPips.Visible = !data.IsLocked;
            item.GearRank.Visible = !data.IsLocked;

            item.LoopTimeline = false;

            if (isReadyToAssemble)
            {
                // Registered by data index; if the pulse cycle is already running, the card is
                // moved straight to the current point of that cycle.
                AssembleAnimController.AddReadyMinifig(dataIndex, item);
            }

            SetMinifigShardProgress(data.CurrentShards, data.RequiredShards, item);
            SetNotificationState(data.StoreId, item);
            SetMinifigGearStates(data.StoreId, item.GearPips);
        }

        /// <summary>
        /// Locked minifigs are skipped, matching their pips being hidden in SetListItem. For the
        /// rest, pips named Pip1, Pip2 and so on are matched to the slots in enum order, and each
        /// pip goes to the frame named by the player's state for that slot. A missing pip is
        /// skipped.
        /// </summary>
        private void SetMinifigGearStates(string storeId, GearPips target)
        {
            if (MinifigManagerComponent.Instance.GetAllLockedMinifigs().Keys.Contains(storeId)) return;

            int pipCount = Common.Enum<MinifigGear.Slots>.Count;
            int pipIndex = 1;
            var pp = PlayerProfile.Instance;
            System.Enum.GetValues(typeof(MinifigGear.Slots)).Cast<MinifigGear.Slots>().ForEach(slot =>
            {
                GearPip item = target.GetChildByName<GearPip>(string.Format("Pip{0}", pipIndex));
                item?.GotoAndStop(pp.GetSlotState(storeId, slot).ToString());
                pipIndex++;
            });
        }

        private void SetMinifigShardProgress(float currentShards, float requiredShards, MinifigCollectionCardMovieClip item)
        {
            MinifigUIUtils.SetShardProgress(currentShards, requiredShards, item.XpBar, item.ShardsTF, item.XpBar.Ready, item.XpBar.fillbar);
            // The bar and its text are hidden when no shards are required, that is when
            // requiredShards is zero or less.
            item.XpBar.Visible = item.ShardsTF.Visible = requiredShards > 0;
        }

        /// <summary>
        /// Called by the list each time a card clip is bound to a data index; clips without a card
        /// are ignored. The button is named after the store id before the card is filled in.
        /// </summary>
        private void OnItemSet(MovieClip clip, int index)
        {
            CollectionMinifigButton btn = clip as CollectionMinifigButton;
            if (btn == null || btn.MinifigCard == null) return;

            var mfData = mFilteredListMfs[index];
            if (mfData != null)
            {
                btn.Name = mfData.StoreId;
                btn.SetupId();
            }

            btn.BtnReg.Visible = btn.BtnHighlight.Visible = false;

            SetListItem(btn.MinifigCard, index);
        }

        /// <summary>
        /// Looks the data index up from the list itself and takes that index out of the pulse
        /// animation, restoring the card's alpha.
        /// </summary>
        private void OnItemRemoved(MovieClip clip, int index)
        {
            CollectionMinifigButton btn = (CollectionMinifigButton)clip;
            int dataIndex = MinifigsList.GetItemIndex(clip);
            AssembleAnimController.RemoveReadyMinifig(dataIndex, btn.MinifigCard);
        }

        protected virtual void OnListTap(MovieClip sender, int index)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            // Kept so the details view can step to neighbouring cards from this position.
            SelectedMinifigIndex = index;
            ShowMinifigDetails(GetItemDataByIndex(SelectedMinifigIndex).StoreId);
        }

        protected void OnListScroll(CSScrollEventArgs scrollArgs)
        {
        }

        /// <summary>
        /// The filtered list is replaced by its sorted form, so every earlier data index is stale;
        /// the ready-to-assemble set is cleared for that reason before the list is redrawn from
        /// index 0. With animate set, the cards play out and then back in from their shifted
        /// positions.
        /// </summary>
        private void InternalSortOn(MinifigSortingType sortType, bool animate)
        {
            SortType = sortType;
            mFilteredListMfs = MinifigFilterSortExtensions.GetSortedMinifigs(sortType, mFilteredListMfs);
            AssembleAnimController.RemoveAllReadyMinifigs();
            MinifigsList.DisplayList(0);
            if (animate)
            {
                AnimateOutAllItems((x, y) => 
                {
                    AnimateInAllItemsFromOut();
                });
            }
        }

        /// <summary>
        /// Always filters from the full list, so filters do not stack. The match uses the minifig's
        /// theme, tags and lock state. The sort is re-applied afterwards because the fresh list
        /// comes back in full-list order.
        /// </summary>
        private void InternalFilterOn(BattleFilterType filterType, string filterID)
        {
            mFilteredListMfs = mFullListMfs.Where(mf => 
                MinifigFilterSortExtensions.GetIsMatch(filterType, filterID, mf.Theme, mf.Tags, mf.IsLocked)).ToList();
            AssembleAnimController.RemoveAllReadyMinifigs();
            MinifigsList.DataLength = mFilteredListMfs.GetCount();
            InternalSortOn(SortType, true);
        }

        /// <summary>
        /// Both popups report through this one handler and are told apart by id. The matching
        /// button is unchecked without further effect, and the chosen category is cast to the
        /// filter or sort enum.
        /// </summary>
        private void OnCheckBoxSelected(string filterId, FilterSortData filterData)
        {
            if (filterId == kFilterId)
            {
                FilterButton.SetCheckState(false, false);
                InternalFilterOn((BattleFilterType) filterData.Category, filterData.Value.ToString());
            }
            else if (filterId == kSortId)
            {
                SortButton.SetCheckState(false, false);
                InternalSortOn((MinifigSortingType) filterData.Category, true);
            }
        }

        /// <summary>
        /// The checked face of each button reads as an accept label and the unchecked face as its
        /// action. Both buttons are hidden once their popups are built.
        /// </summary>
        private void InitFilterSortButtons()
        {
            SortButton.Off.TF.SetText(ENTRY.BUTTON_SORT);
            FilterButton.Off.TF.SetText(ENTRY.BUTTON_FILTER);
            SortButton.On.TF.SetText(ENTRY.BUTTON_ACCEPT);
            FilterButton.On.TF.SetText(ENTRY.BUTTON_ACCEPT);

            FilterButton.OnStateChanged += OnFilterStateChange;
            SortButton.OnStateChanged += OnSortStateChange;

            InitFilterPopup();
            InitSortingPopup();
            SortButton.Visible = false;
            FilterButton.Visible = false;
        }

        /// <summary>
        /// Checking the button opens the filter popup without its pop-up animation; unchecking does
        /// nothing here.
        /// </summary>
        private void OnFilterStateChange(SwfCheckBox sender, bool state)
        {
            if (state) mFilterPopup.PushOnTop(new PopupPushParams { AnimatePopUp = false });
        }

        private void OnSortStateChange(SwfCheckBox sender, bool state)
        {
            if (state) mSortPopup.PushOnTop(new PopupPushParams { AnimatePopUp = false });
        }

        /// <summary>
        /// The popup is cleared first so its contents are rebuilt from scratch: generic filters,
        /// then themes, then roles.
        /// </summary>
        private void InitFilterPopup()
        {
            mFilterPopup.Clear();
            AddGenericFilters();
            mFilterPopup.AddThemeFilters(IgnoredFilterThemes.ToList());
            mFilterPopup.AddRoleFilters(IgnoredFilterTags.ToList());
            mFilterPopup.OnCheckBoxSelected += OnCheckBoxSelected;
        }

        protected virtual void AddGenericFilters()
        {
            // Each filter value serves as both category and value, with its own localised name;
            // OnCheckBoxSelected later casts the category back to BattleFilterType.
            mFilterPopup.AddFilterCategory(AllFilterList.Select(filter => new FilterSortData
            {
                Category = filter,
                Value = filter,
                NameLoc = filter.GetLoc()
            }).ToList(), "", "");

            mFilterPopup.AddFilterCategory(AvailabilityFilterList.Select(filter => new FilterSortData
            {
                Category = filter,
                Value = filter,
                NameLoc = filter.GetLoc()
            }).ToList(), "", "");
        }

        private void InitSortingPopup()
        {
            mSortPopup.Clear();
            mSortPopup.AddMinifigSortingFilters();
            mSortPopup.OnCheckBoxSelected += OnCheckBoxSelected;
        }

        /// <summary>
        /// Steps the selection and wraps at either end without a modulo. With 10 entries, stepping
        /// +1 from 9 gives 10 and wraps to 0, stepping -1 from 0 gives -1 and wraps to 9, while +15
        /// from 0 also lands on 0. The list scrolls to the new index before the details open.
        /// </summary>
        private void OnOpenNextMinifigCard(int incrementBy = 0)
        {
            SelectedMinifigIndex += incrementBy;
            if (SelectedMinifigIndex >= mFilteredListMfs.Count)
            {
                SelectedMinifigIndex = 0;
            }
            else if (SelectedMinifigIndex < 0)
            {
                SelectedMinifigIndex = mFilteredListMfs.Count - 1;
            }

            MinifigsList.DisplayList(SelectedMinifigIndex);
            ShowMinifigDetails(GetItemDataByIndex(SelectedMinifigIndex).StoreId);
        }

        /// <summary>
        /// If nothing is in the filtered list, the full unfiltered data is loaded so the details
        /// state has entries to page through. The details state gets its own copy of the list. If
        /// details are already showing they are reset in place; otherwise a collection state is
        /// pushed as suspended when none exists, then the game moves to the details state.
        /// </summary>
        public void ShowMinifigDetails(string storeId)
        {
            GameStateManager gsm = GameStateManager.Instance;
            if (gsm != null)
            {
                if(mFilteredListMfs.Count == 0) {
                    mFilteredListMfs = GetMinifigListData();
                }
                GSMinifigDetails gs = new GSMinifigDetails(storeId, mFilteredListMfs.ToList());
                if (gsm.CurrentGameState is GSMinifigDetails)
                {
                    (gsm.CurrentGameState as GSMinifigDetails).ResetDetails(storeId, mFilteredListMfs.ToList());
                }
                else
                {
                    if (!gsm.HasState<GSMinifigCollection>())
                    {
                        gsm.PushSuspendedState(new List<GameState> { new GSMinifigCollection() });
                    }
                    gsm.GoToState(gs);
                }
            }
        }

        /// <summary>
        /// Subscribes first and then caches the four notification lists; Cleanup removes the
        /// subscription.
        /// </summary>
        private void SetupNotifications()
        {
            NotificationManager notificationManager = NotificationManager.Instance;
            notificationManager.NotificationChanged += OnNotificationChangedEvent;

            MinifigRankUpNotifications = notificationManager.GetListByType(NotificationType.MinifigRankUpReady);
            MinifigAbilityRankUpNotifications = notificationManager.GetListByType(NotificationType.MinifigAbilityRankUpReady);
            MinifigGearEquipNotifications = notificationManager.GetListByType(NotificationType.MinifigCanEquipGear);
            MinifigGearUpNotifications = notificationManager.GetListByType(NotificationType.MinifigGearTierUpReady);
        }

        /// <summary>
        /// Two counts go to the card: rank up and gear tier up notifications add to the first, and
        /// ability rank up and gear equip notifications add to the second. Entries are counted by
        /// ID, so one rank up and one gear tier up for the same minifig give a first count of 2.
        /// </summary>
        private void SetNotificationState(string storeId, MinifigCollectionCardMovieClip target)
        {
            List<ItemIdNotificationData> rankUpList = MinifigRankUpNotifications.Concat(MinifigGearUpNotifications).ToList();
            List<ItemIdNotificationData> abilityUpList = MinifigAbilityRankUpNotifications.Concat(MinifigGearEquipNotifications).ToList();

            int minifigRankUpCount = rankUpList.Where(x => x.ID == storeId).Count();
            int minifigAbilityRankUpCount = abilityUpList.Where(x => x.ID == storeId).Count();

            bool hasMinifigRankNotif = minifigRankUpCount > 0;
            bool hasMinifigAbilityNotif = minifigAbilityRankUpCount > 0;

            target.Notification.SetNotificationCount(minifigRankUpCount, minifigAbilityRankUpCount);
        }

        /// <summary>
        /// Each handled type replaces its cached list with a new list built from the event data.
        /// Other notification types are ignored.
        /// </summary>
        private void OnNotificationChangedEvent(object sender, NotificationChangedEventArgs e)
        {
            switch (e.Type)
            {
                case NotificationType.MinifigRankUpReady:
                    MinifigRankUpNotifications = e.Get<CloneableList<ItemIdNotificationData>>().ToList();
                    RefreshCurrentIfTopmost();
                    break;
                case NotificationType.MinifigAbilityRankUpReady:
                    MinifigAbilityRankUpNotifications = e.Get<CloneableList<ItemIdNotificationData>>().ToList();
                    RefreshCurrentIfTopmost();
                    break;
                case NotificationType.MinifigCanEquipGear:
                    MinifigGearEquipNotifications = e.Get<CloneableList<ItemIdNotificationData>>().ToList();
                    RefreshCurrentIfTopmost();
                    break;
                case NotificationType.MinifigGearTierUpReady:
                    MinifigGearUpNotifications = e.Get<CloneableList<ItemIdNotificationData>>().ToList();
                    RefreshCurrentIfTopmost();
                    break;
            }
        }

        /// <summary>
        /// Cards are redrawn only while this menu is the top menu; otherwise the new lists are used
        /// the next time a card is set.
        /// </summary>
        private void RefreshCurrentIfTopmost()
        {
            if (UIMenuManager.Instance.TopMenu == this)
            {
                MinifigsList.RefreshCurrent();
            }
        }

        /// <summary>
        /// Runs a looping animation on cards that are ready to assemble. A game-time timer waits
        /// kStartAssembleAnimDelay ms, plays the enter timeline once, then alternates pulse in and
        /// pulse out tweens on the minifig's alpha. Each tick handler stops the timer, unhooks
        /// itself and hooks the next phase, so one handler is attached at a time. Cards are tracked
        /// by data index and looked up through the controller's list at every tick.
        /// </summary>
        public class MinifigAssembleAnimationController
        {
            public static string kInitFrameLabel = "init";
            public static string kEnterFrameLabel = "enterScreen";
            public static string kEnterEndFrameLabel = "enterScreenEnd";
            public static string kAlphaPulseFrameLabel = "mfAlphaPulse";

            private const int kInitAnimationFrameLength = 1;
            private const int kEnterAnimationFrameLength = 56;
            private const int kPulseAnimationFrameLength = 16;
            private const int kPulseInAnimationWithDelayFrameLength = 18;
            private const int kPulseOutAnimationWithDelayFrameLength = 26;

            private const int kStartAssembleAnimDelay = 300;
            private const float kPulseInAlpha = 1f;
            private const float kPulseOutAlpha = 0.4f;

            /// <summary>
            /// GameMath.FloorInt truncates these to 1866, 533, 600 and 866 ms, used as timer
            /// intervals and tween lengths.
            /// </summary>
            private int mEnterAnimMS => GameMath.FloorInt(1866.6666f);
            private int mPulseAnimMS => GameMath.FloorInt(533.3334f);
            private int mPulseInAnimWithDelayMS => GameMath.FloorInt(600);
            private int mPulseOutAnimWithDelayMS => GameMath.FloorInt(866.6667f);

            private Timer mAnimationTimer = null;
            private MinifigCollectionMenuController mController = null;
            /// <summary>
            /// Data indices into the controller's filtered list, not card clips; they are cleared
            /// whenever that list is re-sorted or filtered.
            /// </summary>
            private List<int> MinifigsReadyToAssemble { get; set; } = new List<int>();

            private AnimationPhase mCurrentAnimPhase = AnimationPhase.Init;
            /// <summary>
            /// At most one live pulse tween per card, so a new tween can kill the old one.
            /// </summary>
            private Dictionary<MinifigCollectionCardMovieClip, TweenLite> mTweens = new Dictionary<MinifigCollectionCardMovieClip, TweenLite>();

            /// <summary>
            /// Resets the phase to Init and clears earlier ready cards before the timer starts the
            /// cycle.
            /// </summary>
            public void Init(MinifigCollectionMenuController controller)
            {
                mController = controller;
                mCurrentAnimPhase = AnimationPhase.Init;

                RemoveAllReadyMinifigs();

                mAnimationTimer = new Timer(kStartAssembleAnimDelay);
                mAnimationTimer.UseGameTime = true;
                mAnimationTimer.Tick += StartEnterAnim;
                mAnimationTimer.Start();
            }

            /// <summary>
            /// All three phase handlers are unhooked, since the timer could be in any phase when
            /// the view is popped.
            /// </summary>
            public void Cleanup()
            {
                mAnimationTimer.Tick -= StartEnterAnim;
                mAnimationTimer.Tick -= AnimPulseIn;
                mAnimationTimer.Tick -= AnimPulseOut;
                mAnimationTimer.Stop();
                RemoveAllReadyMinifigs();
            }

            /// <summary>
            /// A duplicate index is not added twice, but the card's animation frame is set on every
            /// call because the card may be a newly bound clip.
            /// </summary>
            public void AddReadyMinifig(int mfIndex, MinifigCollectionCardMovieClip item)
            {
                if (!MinifigsReadyToAssemble.Contains(mfIndex))
                {
                    MinifigsReadyToAssemble.Add(mfIndex);
                }
                SetNewItemAnimationFrame(mfIndex, item);
            }

            public void RemoveReadyMinifig(int mfIndex, MinifigCollectionCardMovieClip item)
            {
                if (MinifigsReadyToAssemble.Contains(mfIndex))
                {
                    RemoveTween(item);
                    item.Minifig.Alpha = kPulseInAlpha;
                    MinifigsReadyToAssemble.Remove(mfIndex);
                }
            }

            /// <summary>
            /// Every tracked card is put back to full alpha and its tween killed before the
            /// dictionary is emptied.
            /// </summary>
            public void RemoveAllReadyMinifigs()
            {
                MinifigsReadyToAssemble.Clear();
                mTweens.ForEach(kvp => {
                    kvp.Key.Minifig.Alpha = kPulseInAlpha;
                    kvp.Value.Kill();
                });
                mTweens.Clear();
            }

            public void ClearAnimsFromItem(MinifigCollectionCardMovieClip item)
            {
                item.GotoAndStop(kInitFrameLabel);
                RemoveTween(item);
                item.Minifig.Alpha = kPulseInAlpha;
            }

            /// <summary>
            /// Cards added before this tick were kept in the Init phase and left still; here they
            /// all start the enter timeline together.
            /// </summary>
            private void StartEnterAnim(object sender, System.EventArgs e)
            {
                mAnimationTimer.Stop();
                mAnimationTimer.Tick -= StartEnterAnim;

                mCurrentAnimPhase = AnimationPhase.Enter;
                for (int i = 0; i < MinifigsReadyToAssemble.Count; i++)
                {
                    int index = MinifigsReadyToAssemble[i];
                    var item = GetItemByDataIndex(index);
                    item?.GotoAndPlay(kEnterFrameLabel);
                }

                mAnimationTimer.Interval = mEnterAnimMS;
                mAnimationTimer.Tick += AnimPulseIn;
                mAnimationTimer.Start();
            }

            /// <summary>
            /// Each card drops to kPulseOutAlpha and tweens back to full alpha over mPulseAnimMS. A
            /// card that can no longer be found has its index dropped. The next phase starts after
            /// mPulseInAnimWithDelayMS.
            /// </summary>
            private void AnimPulseIn(object sender, System.EventArgs e)
            {
                mAnimationTimer.Stop();
                mAnimationTimer.Tick -= AnimPulseIn;

                mCurrentAnimPhase = AnimationPhase.PulseIn;
                for (int i = 0; i < MinifigsReadyToAssemble.Count; i++)
                {
                    int index = MinifigsReadyToAssemble[i];
                    var item = GetItemByDataIndex(index);
                    if (item != null)
                    {
                        item.Minifig.Alpha = kPulseOutAlpha;
                        SafeAddTween(item, TweenLite.To(item.Minifig, mPulseAnimMS, new TweenLiteArgs(alpha: kPulseInAlpha)));
                    }
                    else
                    {
                        MinifigsReadyToAssemble.Remove(index);
                    }
                }
                mAnimationTimer.Interval = mPulseInAnimWithDelayMS;
                mAnimationTimer.Tick += AnimPulseOut;
                mAnimationTimer.Start();
            }

            /// <summary>
            /// Mirror of AnimPulseIn: each card starts at full alpha and fades to kPulseOutAlpha,
            /// then the timer hooks AnimPulseIn again, so the two phases repeat for as long as the
            /// timer runs.
            /// </summary>
            private void AnimPulseOut(object sender, System.EventArgs e)
            {
                mAnimationTimer.Stop();
                mAnimationTimer.Tick -= AnimPulseOut;

                mCurrentAnimPhase = AnimationPhase.PulseOut;
                for (int i = 0; i < MinifigsReadyToAssemble.Count; i++)
                {
                    int index = MinifigsReadyToAssemble[i];
                    var item = GetItemByDataIndex(index);
                    if (item != null)
                    {
                        item.Minifig.Alpha = kPulseInAlpha;
                        SafeAddTween(item, TweenLite.To(item.Minifig, mPulseAnimMS, new TweenLiteArgs(alpha: kPulseOutAlpha)));
                    }
                    else
                    {
                        MinifigsReadyToAssemble.Remove(index);
                    }
                }

                mAnimationTimer.Interval = mPulseOutAnimWithDelayMS;
                mAnimationTimer.Tick += AnimPulseIn;
                mAnimationTimer.Start();
            }

            /// <summary>
            /// Moves a card added mid-cycle to the same point as the others. In Enter, 933 ms into
            /// a 1866 ms interval gives progress 0.5 and frame 1 + floor(0.5 * 56) = 29. In
            /// PulseIn, 300 ms into 600 gives alpha Lerp(0.4, 1, 0.5) = 0.7 and a 300 ms tween to
            /// full alpha. During Init nothing changes, since StartEnterAnim starts every ready
            /// card later.
            /// </summary>
            private void SetNewItemAnimationFrame(int mfIndex, MinifigCollectionCardMovieClip item)
            {
                if (mCurrentAnimPhase == AnimationPhase.Init) return;
                float timerProgress = 0f;
                switch (mCurrentAnimPhase)
                {
                    case AnimationPhase.Enter:
                        timerProgress = mAnimationTimer.ElapsedMillisecondsSinceLastTick / (float)mAnimationTimer.Interval;
                        int timerFrame = kInitAnimationFrameLength + GameMath.FloorInt(timerProgress * kEnterAnimationFrameLength);
                        item.GotoAndStop(timerFrame);
                        break;

                    case AnimationPhase.PulseIn:
                        timerProgress = GameMath.Clamp((float)mAnimationTimer.ElapsedMillisecondsSinceLastTick / mPulseInAnimWithDelayMS, 0f, 1f);
                        item.GotoAndStop(kAlphaPulseFrameLabel);
                        item.Minifig.Alpha = GameMath.Lerp(kPulseOutAlpha, kPulseInAlpha, timerProgress);

                        SafeAddTween(item, TweenLite.To(item.Minifig, mPulseInAnimWithDelayMS - (int)mAnimationTimer.ElapsedMillisecondsSinceLastTick,
                            new TweenLiteArgs(alpha: kPulseInAlpha)));
                        break;

                    case AnimationPhase.PulseOut:
                        timerProgress = GameMath.Clamp((float)mAnimationTimer.ElapsedMillisecondsSinceLastTick / mPulseOutAnimWithDelayMS, 0f, 1f);
                        item.GotoAndStop(kAlphaPulseFrameLabel);
                        item.Minifig.Alpha = GameMath.Lerp(kPulseInAlpha, kPulseOutAlpha, timerProgress);

                        SafeAddTween(item, TweenLite.To(item.Minifig, mPulseOutAnimWithDelayMS - (int)mAnimationTimer.ElapsedMillisecondsSinceLastTick,
                            new TweenLiteArgs(alpha: kPulseOutAlpha)));
                        break;
                }
            }

            /// <summary>
            /// Any existing tween for the card is removed first, since Dictionary.Add throws on a
            /// duplicate key.
            /// </summary>
            private void SafeAddTween(MinifigCollectionCardMovieClip target, TweenLite tween)
            {
                if (target == null || tween == null) return;
                RemoveTween(target);
                mTweens.Add(target, tween);
            }

            private void RemoveTween(MinifigCollectionCardMovieClip target)
            {
                if (mTweens.ContainsKey(target))
                {
                    target.Minifig.Alpha = kPulseInAlpha;
                    mTweens[target].Kill();
                    mTweens.Remove(target);
                }
            }

            enum AnimationPhase
            {
                Init, Enter, PulseIn, PulseOut
            }

            /// <summary>
            /// Returns null when the controller, its list or the button at that index is missing.
            /// </summary>
            private MinifigCollectionCardMovieClip GetItemByDataIndex(int mfIndex)
            {
                CollectionMinifigButton btn = (CollectionMinifigButton)mController?.MinifigsList?.GetItemAtDataIndex(mfIndex);
                return btn?.MinifigCard;
            }
        }
    }
}
