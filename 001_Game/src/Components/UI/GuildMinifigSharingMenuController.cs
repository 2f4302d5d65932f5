/*
 * Drives a guild minifig sharing menu: two slots in the view for the player's own shared explorer
 * and builder, plus a scrollable list pane on the menu layer showing minifigs that other guild
 * members share. OnSetupView wires the buttons and the list pane, then reads the guild's
 * SharedMinifigs map. Entries under the player's own credential fill the slots through
 * SetYourMinifig, and all other entries become rows in mAllMinifigListData. The filter and sort
 * popups narrow that into mFilteredMinifigListData, which OnItemSet reads by index whenever the
 * list draws a cell. A timer shows the time left in the server day, tapping a slot raises
 * OnAddMinifig, and Cleanup unhooks the resize handler and removes the pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using lannelia;
using UserInterface;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Game.Localization;
using Game.Components.UI.Data;
using SwfInterface.GuildMinifigSharing;
using SwfInterface;

namespace Game.Components.UI
{
    [AssociatedViewAttribute(typeof(SwfGuildMinifigSharingMenuView))]
    public class GuildMinifigSharingMenuController : MenuController
    {
        #region Event

        /// <summary>
        /// Raised with the tapped slot's role tag and the store id in that slot. The id is null
        /// when the slot is empty, and an empty string when the tag matches neither role.
        /// </summary>
        public event Action<string, string> OnAddMinifig;

        #endregion Event   
    
        #region Swf Controls

        private SwfGuildMinifigSharingMenuView mView;
        private ListsPane mListContainer;
        /// <summary>
        /// Data for the player's own slots. Null means RefreshYourMinifig shows the add prompt
        /// instead of a minifig.
        /// </summary>
        private MinifigUIData mExplorerMinifigData;
        private MinifigUIData mBuilderMinifigData;
        /// <summary>
        /// View shortcuts that yield null while mView is null, so they are only usable after
        /// OnSetupView has assigned it.
        /// </summary>
        private SelectedMinifigView mExplorerMf => mView?.YourMfsInfo.ExplorerMinifigInfo;
        private SelectedMinifigView mBuilderMf => mView?.YourMfsInfo.BuilderMinifigInfo;
        private YourMinifigEmptyButton mExplorerBtn => mView?.YourMfsInfo.ExplorerButton;
        private SettlerMinifigButton mBuilderBtn => mView?.YourMfsInfo.BuilderButton;

        #endregion Swf Control

        /// <summary>
        /// Each tick runs MRewardsTimer_Tick, which rewrites the reset countdown text.
        /// </summary>
        private Timer mRewardsTimer = new Timer(1000L);
        /// <summary>
        /// Reused buffer, cleared at the start of each GetTimeString call.
        /// </summary>
        private StringBuilder mTimerText = new StringBuilder();
        private TimeSpan mDay = TimeSpan.FromHours(24d);

        #region New Constructors

        /// <summary>
        /// Order matters here: mView must be set before the slot shortcuts are read, and
        /// SetupListPane must create mListContainer before SetData and Resize touch MinifigsList.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            // If the view is some other type, `as` gives null and the next line throws
            // NullReferenceException.
            mView = view as SwfGuildMinifigSharingMenuView;

            mView.YourMfsInfo.BackerNS.Border =
                new SwfNineSlice.BorderParams {Bottom = 0.25f, Top = 0.7f, Left = 0.4f, Right = 0.4f};

            mView.Stage.StageResized += OnStageResize;

            // The selected-minifig views take no mouse input, so they work only as displays.
            mExplorerMf.MouseChildren = mExplorerMf.MouseEnabled = false;
            mBuilderMf.MouseChildren = mBuilderMf.MouseEnabled = false;

            SetupButtons();
            SetupListPane();

            SetData(CreateSharedMinifigData());
            Resize();
            PositionElements();
        }

        private void OnStageResize(object sender, EventArgs e)
        {
            Resize();
            PositionElements();
            SetData(CreateSharedMinifigData());
        }

        private void Resize()
        {
            var screen = UIRootNode.Instance.ScaledBounds;
            var topSpacing = FreemiumBarController.Instance?.ViewDimensions.Height ?? 0f;

            // List height fills the screen below the freemium bar, minus the list's own Y and a 20
            // margin. For example, 768 - 60 - 100 - 20 = 588.
            mListContainer.MinifigsList.ResizeHeight(screen.Height - topSpacing - mListContainer.MinifigsList.Y -
                20, true);
        }

        private void PositionElements()
        {
            var topSpacing = FreemiumBarController.Instance?.ViewDimensions.Height ?? 0f;

            mView.LegoAnchor(HorizontalAnchor.LEFT, 0);
            mView.LegoAnchor(VerticalAnchor.TOP, topSpacing);

            LegoSafeAreaInsets insets = LayoutUtils.GetInsets();

            // Width left over to the right of the view, after subtracting the left and right
            // safe-area insets.
            float horizontalSpace = UIRootNode.Instance.ScaledBounds.Width - mView.Width
                                    - mView.X
                                    - insets.Left - insets.Right;

            // Offset that centres the pane in that space. For example, with 800 of space and a
            // 600-wide pane, the pane sits 100 from the right edge.
            float pos = (horizontalSpace - mListContainer.Width) / 2;

            mListContainer.LegoAnchor(HorizontalAnchor.RIGHT, pos);
            mListContainer.LegoAnchor(VerticalAnchor.TOP, topSpacing);
        }

        /// <summary>
        /// Returns only other members' minifigs. As a side effect it fills the player's own slots,
        /// and it returns an empty list when there is no guild data.
        /// </summary>
        private List<GuildMinifigUIData> CreateSharedMinifigData()
        {
            List<GuildMinifigUIData> list = new List<GuildMinifigUIData>();
            if (TorNetServerManager.Instance.MyGuildData != null)
            {
                // Set your minifigs
                string credential = OizysManager.GetSystem<GaiaSystem>().GetCredential();

                // Players other than yourself
                foreach (string key in TorNetServerManager.Instance.MyGuildData.SharedMinifigs.Keys)
                {
                    // The outer key is passed on as the role tag, and each inner entry maps a
                    // member credential to that member's shared minifig.
                    foreach (KeyValuePair<string, MinifigData> kvp in
                        TorNetServerManager.Instance.MyGuildData.SharedMinifigs[key])
                    {
                        if (kvp.Key == credential)
                        {
                            SetYourMinifig(kvp.Value, key);
                        }
                        else
                        {
                            // Credentials with no matching guild member are skipped, so they never
                            // appear in the list.
                            var p = TorNetServerManager.Instance.MyGuildData.Members.Find(x => x.Credential == kvp.Key);
                            if (p != null)
                            {
                                var minifigData = new GuildMinifigUIData(kvp.Value.StoreId, p.PlayerName.GetFormattedName());
                                minifigData.Growth = kvp.Value.Growth;
                                list.Add(minifigData);
                            }
                        }
                    }
                }
            }

            return list;
        }

        private void SetupButtons()
        {
            // The role tag stored in Data is read back in OnAddMinifigButtonTap to tell the two
            // buttons apart.
            mExplorerBtn.Data = MinifigTags.kExplorerTag;
            mBuilderBtn.Data = MinifigTags.kBuilderTag;

            mExplorerBtn.ButtonTap += OnAddMinifigButtonTap;
            mBuilderBtn.ButtonTap += OnAddMinifigButtonTap;
        }

        private void SetupListPane()
        {
            // The pane is added to the menu layer, not inside mView, so it is positioned on its
            // own and must be removed in Cleanup.
            mListContainer = new ListsPane();
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mListContainer);

            GridLayout itemLayout = new GridLayout
            {
                Orientation = GridLayout.GridLayoutOrientation.horizontal,
                CellWidth = 0.2f,
                HSpacing = -10
            };

            mListContainer.MinifigsList.Init(typeof(SelectedMinifigView), itemLayout);
            // The list calls OnItemSet for each cell it shows, passing an index into
            // mFilteredMinifigListData.
            mListContainer.MinifigsList.OnItemSet += OnItemSet;

            mListContainer.Filters.FilterBtn.TF.SetText(ENTRY.BUTTON_FILTER);
            mListContainer.Filters.SortBtn.TF.SetText(ENTRY.BUTTON_SORT);
            mListContainer.Filters.FilterBtn.ButtonTap += OnFilterButtonTapped;
            mListContainer.Filters.SortBtn.ButtonTap += OnSortButtonTapped;

            mListContainer.Filters.Visible = false;

            InitFilterPopup();
            InitSortingPopup();
        }

        /// <summary>
        /// A null list becomes an empty one. The filtered list then refers to the same object as
        /// the full list until InternalFilterOn builds a new list.
        /// </summary>
        private void SetData(List<GuildMinifigUIData> list = null)
        {
            mAllMinifigListData = new List<GuildMinifigUIData>();

            if (list != null)
            {
                mAllMinifigListData = list;
            }

            mFilteredMinifigListData = mAllMinifigListData;

            mListContainer.MinifigsList.DataLength = mFilteredMinifigListData.GetCount();

            mView.YourMfsInfo.MinifigsTitleTF.SetText(GUILDS.SHARED_MINIFIGS_TITLE);

            mView.YourMfsInfo.ResetTitleTF.SetText(GUILDS.SHARING_POOL_RESET);

            mRewardsTimer.Tick += MRewardsTimer_Tick;
            mRewardsTimer.Restart();
            // Calling the tick handler directly fills the countdown at once, without waiting for
            // the first tick.
            MRewardsTimer_Tick(null, null);

            mExplorerBtn.AddTitleTF.SetText(GUILDS.ADD_EXPLORER);
            mBuilderBtn.AddTitleTF.SetText(GUILDS.ADD_BUILDER);

            // Runs last so that any slots set while CreateSharedMinifigData was building the list
            // are drawn.
            RefreshYourMinifigs();
        }

        /// <summary>
        /// When the view is null or disposed, the timer stops itself, so it halts once the menu is
        /// gone.
        /// </summary>
        private void MRewardsTimer_Tick(object sender, EventArgs e)
        {
            if (mView?.IsDisposed ?? true)
            {
                mRewardsTimer?.Stop();
                return;
            }
            // Time to the end of the server day. TimeOfDay is in [0, 24h), so the result is in (0,
            // 24h]. For example, at 17:30 server time, 6:30 is left.
            TimeSpan
                timeLeft =
                    mDay.Subtract(ServerTimeManager.GetInstance()
                        .GetCurrentTime()
                        .TimeOfDay);

            mView.YourMfsInfo.ResetTimeTF.SetText(GetTimeString(timeLeft));
        }

        /// <summary>
        /// Picks a format by size. Days &gt; 0 happens only at exactly 24h, giving "1d 0h". Six and
        /// a half hours gives "6h 30m". Under an hour, the escaped custom format prints unpadded
        /// minutes and seconds, such as "4m 5s".
        /// </summary>
        private string GetTimeString(TimeSpan raw)
        {
            mTimerText.Clear();
            if (raw.Days > 0)
            {
                mTimerText.AppendFormat("{0}d {1}h", (int) raw.TotalDays, raw.Hours);
            }
            else if (raw.Hours > 0)
            {
                mTimerText.AppendFormat("{0}h {1}m", (int) raw.TotalHours, raw.Minutes);
            }
            else
            {
                mTimerText.AppendFormat("{0}", raw.ToString("m\\m\\ s\\s"));
            }

            return mTimerText.ToString();
        }

        #endregion New Constructors

        /// <summary>
        /// Does not stop mRewardsTimer; that happens in the tick handler once the view is disposed.
        /// </summary>
        public void Cleanup()
        {
            if (mView?.Stage != null)
            {
                mView.Stage.StageResized -= OnStageResize;
            }

            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mListContainer);
        }

        /// <summary>
        /// Fills a slot from server data, keeping the server's Growth. The label is the profile's
        /// formatted name, and tags other than explorer and builder change nothing.
        /// </summary>
        private void SetYourMinifig(MinifigData data, string roleTag)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            // The confirm sound plays on every call, including while CreateSharedMinifigData
            // builds the list.
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            string credential = profile?.ProfileFieldsData.FormattedName;

            if (roleTag == MinifigTags.kExplorerTag)
            {
                mExplorerMinifigData = new GuildMinifigUIData(data.StoreId, credential);
                mExplorerMinifigData.Growth = data.Growth;
                RefreshYourMinifig(mExplorerMinifigData, roleTag);
            }
            else if (roleTag == MinifigTags.kBuilderTag)
            {
                mBuilderMinifigData = new GuildMinifigUIData(data.StoreId, credential);
                mBuilderMinifigData.Growth = data.Growth;
                RefreshYourMinifig(mBuilderMinifigData, roleTag);
            }
        }

        /// <summary>
        /// Sets minifig as add minifig icon
        /// </summary>
        public void SetYourMinifig(string mfStoreId, string roleTag)
        {
            // Growth comes from the local UnlockedMinifigs. If the store id is not there, Growth
            // is left as the constructor set it.
            PlayerProfile profile = PlayerProfile.Instance;
            GameSoundManager.Instance.PlaySound("play_menu_confirm");

            if (roleTag == MinifigTags.kExplorerTag)
            {
                mExplorerMinifigData = new GuildMinifigUIData(mfStoreId, profile?.ProfileFieldsData.FormattedName);

                MinifigData data;
                if (PlayerProfile.Instance.UnlockedMinifigs.TryGetValue(mfStoreId, out data))
                {
                    mExplorerMinifigData.Growth = data.Growth;
                }

                RefreshYourMinifig(mExplorerMinifigData, roleTag);
            }
            else if (roleTag == MinifigTags.kBuilderTag)
            {
                mBuilderMinifigData = new GuildMinifigUIData(mfStoreId, profile?.ProfileFieldsData.FormattedName);

                MinifigData data;
                if (PlayerProfile.Instance.UnlockedMinifigs.TryGetValue(mfStoreId, out data))
                {
                    mBuilderMinifigData.Growth = data.Growth;
                }

                RefreshYourMinifig(mBuilderMinifigData, roleTag);
            }
        }

        private void RefreshYourMinifigs()
        {
            RefreshYourMinifig(mExplorerMinifigData, MinifigTags.kExplorerTag);
            RefreshYourMinifig(mBuilderMinifigData, MinifigTags.kBuilderTag);
        }

        /// <summary>
        /// Null data hides the minifig view and shows the add title, icons and shared info.
        /// Non-null data does the reverse and fills the view from the database entry for the store
        /// id.
        /// </summary>
        private void RefreshYourMinifig(MinifigUIData data, string roleTag)
        {
            if (roleTag == MinifigTags.kExplorerTag)
            {
                mExplorerMf.Visible = data != null;
                mExplorerBtn.AddTitleTF.Visible = mExplorerBtn.Icons.Visible =
                    mExplorerMf.SharedInfo.Visible = data == null;

                if (data != null)
                {
                    MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(data.StoreId);
                    var levelCalc = GameDatabase.Instance.GetMinifigAttributesCalculator(data.StoreId);
                    // Power is computed from Growth by the store id's attributes calculator, not
                    // stored in the data.
                    int power = levelCalc.GetPowerLevel(data.Growth);

                    mExplorerMf.LevelTF.SetText(data.Growth.Level);
                    // A missing database entry sets a null name and keeps whatever image the
                    // placeholder already showed.
                    mExplorerMf.MinifigNameTF.SetText(minifigItem?.MinifigNameLoc);
                    mExplorerMf.PowerTF.SetText(power);
                    if (minifigItem != null)
                    {
                        mExplorerMf.Placeholder.SwapImage(
                            minifigItem.GetFullBustImagePath());
                    }
                    // Gear levels start at 1 and frames at 0, so gear 1 shows frame 0.
                    mExplorerMf.RankStrip.GotoAndStop(data.Growth.Gear.Level - 1);
                    MinifigUIUtils.SetRankOnStarStrip(mExplorerMf.Stars, data.Growth.Rank);
                }
            }
            else if (roleTag == MinifigTags.kBuilderTag)
            {
                mBuilderMf.Visible = data != null;
                mBuilderBtn.AddTitleTF.Visible = mBuilderBtn.Icons.Visible =
                    mBuilderMf.SharedInfo.Visible = data == null;

                if (data != null)
                {
                    MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(data.StoreId);
                    var levelCalc = GameDatabase.Instance.GetMinifigAttributesCalculator(data.StoreId);
                    int power = levelCalc.GetPowerLevel(data.Growth);

                    mBuilderMf.LevelTF.SetText(data.Growth.Level);
                    mBuilderMf.MinifigNameTF.SetText(minifigItem?.MinifigNameLoc);
                    mBuilderMf.PowerTF.SetText(power);
                    if (minifigItem != null)
                    {
                        mBuilderMf.Placeholder.SwapImage(
                            minifigItem.GetFullBustImagePath());
                    }
                    mBuilderMf.RankStrip.GotoAndStop(data.Growth.Gear.Level - 1);
                    MinifigUIUtils.SetRankOnStarStrip(mBuilderMf.Stars, data.Growth.Rank);
                }
            }
        }

        #region  Filters & Sorting

        /// <summary>
        /// These lists are passed to the popup's AddRoleFilters, AddThemeFilters and
        /// AddFilterCategory in InitFilterPopup.
        /// </summary>
        public IReadOnlyList<string> IgnoredFilterTags { get; protected set;} = new List<string>(){ MinifigTags.kMinifigsTag, MinifigTags.kPlaceholderTag };
        public IReadOnlyList<ThemeID> IgnoredFilterThemes { get; protected set;} = new List<ThemeID>(){ ThemeID.None };
        public IReadOnlyList<BattleFilterType> AllFilterList { get; protected set;} = new List<BattleFilterType>(){ BattleFilterType.All};

        /// <summary>
        /// mAllMinifigListData is the full set from SetData, and mFilteredMinifigListData is what
        /// the list shows.
        /// </summary>
        private List<GuildMinifigUIData> mAllMinifigListData = new List<GuildMinifigUIData>();
        private List<GuildMinifigUIData> mFilteredMinifigListData = new List<GuildMinifigUIData>();
        private MinifigSortingType SortType { get; set; } = MinifigSortingType.All;

        /// <summary>
        /// Both popups use MinifigCollectionMenuController's ids, which OnCheckBoxSelected compares
        /// to route a selection.
        /// </summary>
        private FilterSortPopupController mFilterPopup = new FilterSortPopupController(MinifigCollectionMenuController.kFilterId, BattleFilterType.All.ToString());
        private FilterSortPopupController mSortPopup = new FilterSortPopupController(MinifigCollectionMenuController.kSortId, MinifigSortingType.All.ToString());

        /// <summary>
        /// Sorts the current filtered list, then redraws from the first item.
        /// </summary>
        private void InternalSortOn(MinifigSortingType sortType)
        {
            SortType = sortType;

            mFilteredMinifigListData = MinifigFilterSortExtensions.GetSortedMinifigs(sortType, mFilteredMinifigListData);

            mListContainer.MinifigsList.DisplayList(0);
        }

        private void InternalFilterOn(BattleFilterType filterType, string filterID)
        {
            // Filter from the alllist to a newly assigned list
            mFilteredMinifigListData = mAllMinifigListData.
                Where(mf=> MinifigFilterSortExtensions.GetIsMatch(filterType, filterID, mf.Theme, mf.Tags , mf.IsLocked)).ToList();

            // Adjust dataLength
            mListContainer.MinifigsList.DataLength = mFilteredMinifigListData.GetCount();

            // Re-applying the stored SortType keeps the chosen order after a new filter.
            InternalSortOn(SortType);
        }

        private void OnFilterButtonTapped(object sender, EventArgs touchEvent)
        {
            mFilterPopup.PushOnTop(new PopupPushParams(false)
            {
                AnimatePopUp = false
            });
        }

        private void OnSortButtonTapped(object sender, EventArgs touchEvent)
        {
            mSortPopup.PushOnTop(new PopupPushParams(false)
            {
                AnimatePopUp = false
            });
        }

        /// <summary>
        /// The popup's Category is cast to the enum of the matching popup. For filters, Value's
        /// string form serves as the filter id.
        /// </summary>
        private void OnCheckBoxSelected(string filterId, FilterSortData filterData)
        {
            if (filterId == MinifigCollectionMenuController.kFilterId)
            {
                InternalFilterOn((BattleFilterType)filterData.Category, filterData.Value.ToString());
            }
            else if (filterId == MinifigCollectionMenuController.kSortId)
            {
                InternalSortOn((MinifigSortingType)filterData.Category);
            }
        }

        /// <summary>
        /// Clearing first prevents repeated categories if this runs again. The category list holds
        /// only the entries of AllFilterList.
        /// </summary>
        private void InitFilterPopup()
        {
            mFilterPopup.Clear();

            // === Filters population ===

            mFilterPopup.AddFilterCategory(
                AllFilterList.Select(filter =>
                new FilterSortData()
                {
                    Category = filter,
                    Value = filter,
                    NameLoc = MinifigFilterSortExtensions.GetLoc(filter)
                }).ToList(),
                "", GUILDS.SHARED_MINIFIGS_TITLE);

            mFilterPopup.AddThemeFilters(IgnoredFilterThemes.ToList());
            mFilterPopup.AddRoleFilters(IgnoredFilterTags.ToList());

            mFilterPopup.OnCheckBoxSelected += OnCheckBoxSelected;
        }

        private void InitSortingPopup()
        {
            mSortPopup.Clear();

            mSortPopup.AddMinifigSortingFilters();

            mSortPopup.OnCheckBoxSelected += OnCheckBoxSelected;
        }

        #endregion

        /// <summary>
        /// The index must be below DataLength, which SetData and InternalFilterOn keep equal to the
        /// filtered list's count.
        /// </summary>
        private void OnItemSet(MovieClip clip, int index)
        {
            var view = clip as SelectedMinifigView;
            var data = mFilteredMinifigListData[index];

            // Border values differ from the ones used for the player's own slot backer in
            // OnSetupView.
            view.BackerNS.Border = new SwfNineSlice.BorderParams
                {Bottom = 0.7f, Top = 0.25f, Left = 0.2f, Right = 0.7f};

            // Localization (some data doesn't contain Loc IDs)
            view.SharedInfo.GuildAllyTF.IsLocalized = false;
            // Localization is off because player names are plain text, not loc ids.
            view.SharedInfo.GuildAllyTF.VAlign = TextFormatVAlign.MIDDLE;
            view.SharedInfo.GuildAllyTF.SetText(data.PlayerName);

            // Uses the short localized name when the database has the item, and falls back to the
            // data's LocNameId otherwise.
            MinifigItem minifig = GameDatabase.Instance.TryGetMinifigItem(data.StoreId);
            if (minifig != null)
            {
                view.MinifigNameTF.SetText(minifig.MinifigNameShortLoc);
            }
            else
            {
                view.MinifigNameTF.SetText(data.LocNameId);
            }

            view.PowerTF.SetText(data.Power);
            view.LevelTF.SetText(data.Level);
            view.Placeholder.SwapImage(data.ImageId);
            // Gear level is shifted by one to get a zero-based frame, as in RefreshYourMinifig.
            view.RankStrip.GotoAndStop(data.Growth.Gear.Level - 1);
            MinifigUIUtils.SetRankOnStarStrip(view.Stars, data.Rank);
        }

        private void OnAddMinifigButtonTap(object sender, EventArgs touchEvent)
        {
            // The cast throws if the sender is not a SwfButtonSimple. Its Data holds the role tag
            // set in SetupButtons.
            var button = (SwfButtonSimple) sender;
            string tag = button.Data.ToString();
            // Stays empty only when the tag matches neither role; an empty slot yields null
            // through the `?.` reads below.
            string storeId = string.Empty;

            GameSoundManager.Instance.PlaySound("play_menu_select");

            if (tag == MinifigTags.kExplorerTag)
            {
                storeId = mExplorerMinifigData?.StoreId;
            }
            else if (tag == MinifigTags.kBuilderTag)
            {
                storeId = mBuilderMinifigData?.StoreId;
            }

            OnAddMinifig?.Invoke(tag, storeId);
        }
    }
}
