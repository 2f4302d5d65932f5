/*
 * Shows a paged list of guilds from a server search and lets the player join one. Search results
 * land in mCachedGuildData, and pages of up to ten move from its front into mShownGuilds. SetData
 * copies a page into mAllGuildListData, then InternalFilterOn keeps only public guilds, sorts them
 * and stores up to ten in mFilteredGuildListData. OnItemSet reads that list by index to fill each
 * card. Refresh, advanced search and the two handled join failures all redraw through SetData. The
 * view stays hidden until OnSetupView's first fetch has finished and the buttons and list are
 * wired.
 */
using Common;
using Game.Components.UI.Data;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using SwfInterface;
using SwfInterface.GuildSearch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfGuildSearchMenuView))]
    public class GuildSearchMenuController : MenuController
    {
        /// <summary>
        /// The page currently being filtered, copied from the list passed to SetData.
        /// </summary>
        private List<GuildData> mAllGuildListData = new List<GuildData>();
        /// <summary>
        /// What the list shows; OnItemSet indexes into it, and RefreshGuildList sizes the list from
        /// its count.
        /// </summary>
        private List<GuildData> mFilteredGuildListData = new List<GuildData>();
        /// <summary>
        /// Maps each radio button's name to its filter, so radio change events that only carry a
        /// name can be resolved.
        /// </summary>
        private Dictionary<string, GuildFilterType> mFilterButtons = new Dictionary<string, GuildFilterType>();
        /// <summary>
        /// Only read, in SetData. Radio taps pass their filter straight to InternalFilterOn without
        /// storing it here.
        /// </summary>
        private GuildFilterType mFilter = GuildFilterType.Suggested;
        /// <summary>
        /// Results fetched but not yet shown. Pages are removed from the front, so each guild is
        /// shown at most once per fetch.
        /// </summary>
        private List<GuildData> mCachedGuildData = new List<GuildData>();
        /// <summary>
        /// The page on screen. Join failures edit it in place and then redraw it.
        /// </summary>
        private List<GuildData> mShownGuilds = new List<GuildData>();
        /// <summary>
        /// Set while a join request is pending, so further join taps are ignored until the response
        /// arrives.
        /// </summary>
        private bool mWaitingForServerResponse = false;

        private SwfGuildSearchMenuView mView;
        private const int kNumFilteredGuildsToDisplay = 10;
        public event Action OnAdvancedSearchSelected;
        public event Action<GuildData> OnJoinSelected;
        private GuildList mGuildList { get => mView?.GuildList; }
        private FilterRadio mFilterRadios { get => mView?.OverlayFilter.FilterRadio; }

        /// <summary>
        /// Worked example: a search returning 23 guilds shows the first 10 and leaves 13 in
        /// mCachedGuildData for later refreshes.
        /// </summary>
        protected override async void OnSetupView(IUIView view)
        {
            mView = view as SwfGuildSearchMenuView;
            mView.Visible = false;
            mView.OverlayFilter.Visible = false;

            mView.Anchor(HorizontalAnchor.STRETCH, 0);
            mView.NoGuildsMessage.TF.SetText(Localization.GUILDS.SEARCH_EMPTY);
            mView.NoGuildsMessage.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;

            // Awaited before SetupButtons and SetupGuildList, so no handler can run against an
            // empty cache while the view is hidden.
            mCachedGuildData = await CreateGuildData();

            SetupButtons();
            SetupGuildList();

            mView.Visible = true;

            List<GuildData> guilds = mCachedGuildData.Take(kNumFilteredGuildsToDisplay).ToList();
            // Removes exactly as many guilds as were taken, which also works when fewer than ten
            // came back.
            mCachedGuildData.RemoveRange(0, guilds.Count);
            mShownGuilds = guilds;
            SetData(mShownGuilds);
        }

        private void SetupButtons()
        {
            mView.AdvancedSearchBtn.TF.IsUpperCase = true;
            mView.AdvancedSearchBtn.TF.SetText(Localization.GUILDS.ADVANCED_SEARCH_TITLE);
            mView.RefreshBtn.TF.SetText(Localization.ENTRY.BUTTON_REFRESH);

            // Recreated before the radio buttons are registered, because Dictionary.Add would
            // throw on a name registered twice.
            mFilterButtons = new Dictionary<string, GuildFilterType>();
            SetupRadioButton(mFilterRadios.NumMembersCheckBox, GuildFilterType.NumMembers);
            SetupRadioButton(mFilterRadios.PowerCheckBox, GuildFilterType.Power);
            SetupRadioButton(mFilterRadios.RaidPointsCheckBox, GuildFilterType.RaidPoints);
            SetupRadioButton(mFilterRadios.RecentActivityCheckBox, GuildFilterType.RecentActivity);
            SetupRadioButton(mFilterRadios.SuggestedCheckBox, GuildFilterType.Suggested);

            mView.AdvancedSearchBtn.ButtonTap += OnAdvancedSearchButtonTapped;
            mView.RefreshBtn.ButtonTap += OnRefreshButtonTapped;
            mView.FilterBtn.ButtonTap += OnOpenFilterButtonTapped;
            mView.OverlayFilter.FilterCollapseBtn.ButtonTap += OnCloseFilterButtonTapped;
            mView.OverlayFilter.FilterRadio.OnSelectedButtonChanged += OnFilterRadioButtonTapped;

            mView.OverlayFilter.FilterCollapseBtn.FilterTF.SetText(Localization.ENTRY.BUTTON_FILTER);
            // Starts with the Suggested radio selected, which matches the initial value of
            // mFilter.
            mView.OverlayFilter.FilterRadio.SelectedButton = mView.OverlayFilter.FilterRadio.SuggestedCheckBox.Name;
            mView.FilterBtn.Visible = false;
        }

        /// <summary>
        /// Writes the filter's localized name on both the on and off states of the check box and
        /// records the box name for lookup.
        /// </summary>
        private void SetupRadioButton(GenericCheckBox chk, GuildFilterType filter)
        {
            var loc = filter.GetLoc();
            chk.On.SortTypeTF.SetText(loc);
            chk.Off.SortTypeTF.SetText(loc);
            mFilterButtons.Add(chk.Name, filter);
        }

        private void SetupGuildList()
        {
            var layout = new Ixtarex.Engine.UI.Layout.GridLayout()
            {
                Orientation = Ixtarex.Engine.UI.Layout.GridLayout.GridLayoutOrientation.Horizontal,
                HSpacing = 0
            };

            mGuildList.Init(typeof(GuildItemMovieclip), layout);
            mGuildList.OnItemSet += OnItemSet;
            mGuildList.HAlignmentType = ListItemHAlignment.Center;

            // Apply alpha mask
            mGuildList.RemoveMask();
            // The stops sit 50 units in from each edge, given as fractions of the width; for
            // example, a width of 1000 gives stops at 0, 0.05, 0.95 and 1.
            float step = 50.0f / mGuildList.Width;
            mGuildList.AddGradientMask(new float[] { 0, step, 1 - step, 1 }); //Left, Right
        }

        /// <summary>
        /// Returns early once the view is disposed, since this runs after awaited server calls.
        /// With a null list, the filtered list is emptied but RefreshGuildList is not called.
        /// </summary>
        private void SetData(List<GuildData> list = null)
        {
            if (mView.IsDisposed)
                return;

            mFilteredGuildListData = new List<GuildData>();

            if (list != null)
            {
                mAllGuildListData = new List<GuildData>(list);
                InternalFilterOn(mFilter);
            }
        }

        public void RefreshGuildList()
        {
            // With fewer than four guilds, the left padding centres the row: (Width −
            // (ColumnSpacing·(n−1) + n·itemWidth)) / 2. For example, a width of 1000, spacing 20,
            // item width 200 and n = 2 give (1000 − 420) / 2 = 290. Otherwise a fixed padding of
            // 0, 0, 50, 50 applies. A new GuildItemMovieclip is created only to read the item
            // width.
            mGuildList.ListPadding = mFilteredGuildListData.Count < 4 ? new UserInterface.ListPadding((mGuildList.Width - (mGuildList.ColumnSpacing * ((mFilteredGuildListData.Count) - 1) + mFilteredGuildListData.Count * new GuildItemMovieclip().Width)) / 2, 0) : new UserInterface.ListPadding(0, 0, 50, 50);
            mGuildList.DataLength = mFilteredGuildListData.GetCount();
            // The empty-list message appears exactly when the filtered list has no guilds.
            mView.NoGuildsMessage.Visible = mFilteredGuildListData.GetCount() == 0;
        }

        /// <summary>
        /// A failed search yields an empty list instead of an error, so the paging code sees simply
        /// no guilds.
        /// </summary>
        private async Task<List<GuildData>> CreateGuildData()
        {
            var searchResp = await TorNetServerManager.Instance.SearchGuilds();
            if (searchResp.IsSuccess)
            {
                return searchResp.Guilds;
            }
            else
            {
                return new List<GuildData>();
            }
        }

        /// <summary>
        /// Fills one card from mFilteredGuildListData at the given index.
        /// </summary>
        private void OnItemSet(MovieClip clip, int index)
        {
            var item = clip as GuildItemMovieclip;
            var data = mFilteredGuildListData[index];
            item.MembersTitleTF.SetText(Localization.GUILDS.MEMBERS_TITLE);
            item.AwesomenessTitleTF.SetText(Localization.GUILDS.POWER_TITLE);
            item.TitleTF.SetText(data.GuildName);
            item.PrivacyTF.SetText(data.Privacy.GetLoc());
            item.AwesomenessAmountTF.SetText(data.Power);
            item.MembersAmountTF.SetText("{0} / {1}", data.NumMembers, data.MaxMembers);

            var countryCodeInfos = GameDatabase.Instance.Countries;
            // An empty country code shows the first country's flag. A code with no matching entry
            // leaves the image unswapped.
            if (data.CountryCode != string.Empty)
            {
                int countryIndex = countryCodeInfos.FindIndex(country => country.Code == data.CountryCode);
                if (countryIndex >= 0 && countryIndex < countryCodeInfos.Count)
                {
                    item.CountryImage.SwapImage("Menus/images/countryflags/" + countryCodeInfos[countryIndex].FlagPath, UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);
                }
            }
            else
                item.CountryImage.SwapImage("Menus/images/countryflags/" + countryCodeInfos[0].FlagPath, UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);

            item.DescriptionTF.SetText(Localization.GUILDS.GUILD_DESC, data.Seriousness.GetLoc(), data.RaidFrequency.GetLoc());
            item.Logo.Icon.SwapImage(data.IconPath, UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);
            var clr = ColorUtils.Color32FromRGB(data.IconBackerColor);
            var brd = ColorUtils.Color32FromRGB(data.IconBorderColor);
            UIUtils.Tint(item.Logo.BackgroundTint, clr);
            UIUtils.Tint(item.Logo.BorderTint, brd);

            item.JoinBtn.TF.SetText(data.Privacy == GuildPrivacy.Public ? Localization.GUILDS.BUTTON_JOIN : Localization.GUILDS.BUTTON_REQUEST);
            item.JoinBtn.Data = data;
            // Removing before adding keeps a single join subscription when the same clip is set
            // again.
            item.JoinBtn.ButtonTap -= OnJoinButtonTapped;
            item.JoinBtn.ButtonTap += OnJoinButtonTapped;

            // Power is written to the card above but then hidden, together with its title and
            // background.
            item.AwesomenessAmountTF.Visible = false;
            item.AwesomenessTitleTF.Visible = false;
            item.AwesomeBG.Visible = false;
        }

        private async void OnJoinButtonTapped(object sender, EventArgs touchEvent)
        {
            if (mWaitingForServerResponse)
                return;

            // A player who already has guild data is shown a popup and no request is sent.
            if (TorNetServerManager.Instance.MyGuildData != null)
            {
                //Already have a guild
                var alreadyInAGuildPopup = new NotificationPopupController();
                alreadyInAGuildPopup.PushQueued();
                alreadyInAGuildPopup.SetTitle(Localization.GUILDS.JOIN_FAILED_TITLE);
                alreadyInAGuildPopup.SetDescription(Localization.GUILDS.LEAVE_CURRENT_GUILD_MESSAGE);
                alreadyInAGuildPopup.SetButtonText(Localization.ENTRY.BUTTON_OK);
                return;
            }

            SwfButtonSimple joinBtn = (SwfButtonSimple)sender;
            Common.LogUtils.Assert(joinBtn != null, "Invalid ButtonTap sender.");

            // The guild comes from the data attached to the button in OnItemSet, not from the list
            // index.
            GuildData selectedGuild = (GuildData)joinBtn.Data;
            mWaitingForServerResponse = true;
            GameSoundManager.Instance.PlaySound("play_menu_guilds_join");
            var joinClanResp = await TorNetServerManager.Instance.JoinGuild(selectedGuild.GroupId);

            if (joinClanResp.IsSuccess)
            {
                TorNetServerManager.Instance.MyGuildData = joinClanResp.GuildData;
                AchievementManager.Instance.UpdateAchievements(ActivitySubType.JoinedGuild, 1, null, true);
                OnJoinSelected?.Invoke(selectedGuild);
            }
            else
            {
                // For a guild that no longer exists, the guild is dropped from the page and the
                // next cached guild, if any, is appended, so the page keeps its size while the
                // cache lasts. The page is then redrawn and a popup explains why.
                if (joinClanResp.ResponseCode == TorNetServerManager.ResponseCodes.OsirisSystemJoinClanFailedClanDoesNotExist)
                {
                    mShownGuilds.RemoveAll(g => g.GroupId == selectedGuild.GroupId);
                    if (mCachedGuildData.Count > 0)
                    {
                        var guild = mCachedGuildData[0];
                        mCachedGuildData.RemoveRange(0, 1);
                        mShownGuilds.Add(guild);
                    }

                    SetData(mShownGuilds);
                    var deadGuildPopup = new NotificationPopupController();
                    deadGuildPopup.PushQueued();
                    deadGuildPopup.SetTitle(Localization.GUILDS.JOIN_FAILED_TITLE);
                    deadGuildPopup.SetDescription(Localization.GUILDS.DEAD_GUILD_MESSAGE);
                    deadGuildPopup.SetButtonText(Localization.ENTRY.BUTTON_OK);
                }
                else if (joinClanResp.ResponseCode == TorNetServerManager.ResponseCodes.OsirisSystemJoinClanFailedClanFull)
                {
                    mShownGuilds.RemoveAll(g => g.GroupId == selectedGuild.GroupId);
                    if (mCachedGuildData.Count > 0)
                    {
                        var guild = mCachedGuildData[0];
                        mCachedGuildData.RemoveRange(0, 1);
                        mShownGuilds.Add(guild);
                    }

                    SetData(mShownGuilds);
                    var fullGuildPopup = new NotificationPopupController();
                    fullGuildPopup.PushQueued();
                    fullGuildPopup.SetTitle(Localization.GUILDS.JOIN_FAILED_TITLE);
                    fullGuildPopup.SetDescription(Localization.GUILDS.FULL_GUILD_MESSAGE);
                    fullGuildPopup.SetButtonText(Localization.ENTRY.BUTTON_OK);
                }
            }

            // Other failure codes show nothing. In every case the flag is cleared once the
            // response has been handled.
            mWaitingForServerResponse = false;
        }

        /// <summary>
        /// Fetches again only when the cache is empty. For example, with 23 results, taps show
        /// guilds 11–20, then 21–23, and the next tap triggers a new search.
        /// </summary>
        private async void OnRefreshButtonTapped(object sender, EventArgs touchEvent)
        {
            if (mCachedGuildData.Count < 1)
            {
                mCachedGuildData = await CreateGuildData();
            }
            GameSoundManager.Instance.PlaySound("play_menu_guilds_replenish");
            var guilds = mCachedGuildData.Take(kNumFilteredGuildsToDisplay).ToList();
            mCachedGuildData.RemoveRange(0, guilds.Count);

            // mShownGuilds tracks the new page, so later join failures edit the page now on screen.
            mShownGuilds = guilds;
            SetData(mShownGuilds);
        }

        private void OnAdvancedSearchButtonTapped(object sender, EventArgs touchEvent)
        {
            OnAdvancedSearchSelected?.Invoke();
            GameSoundManager.Instance.PlaySound("play_menu_popup");
            var advancedSearchPopup = new AdvancedGuildSearchPopupController();
            advancedSearchPopup.OnGuildSearch += AdvancedGuildSearchPopup_OnGuildSearch;
            advancedSearchPopup.PushQueued();
        }

        /// <summary>
        /// The cache is cleared first, so a failed search leaves it empty and the page redraws with
        /// the no-guilds message. A successful search replaces the cache entirely.
        /// </summary>
        private async void AdvancedGuildSearchPopup_OnGuildSearch(AdvancedGuildSearchPopupController.GuildSearchData obj)
        {
            mCachedGuildData.Clear();
            var searchResp = await TorNetServerManager.Instance.AdvancedGuildSearch(obj.GuildName, obj.MemberCount, obj.Awesomeness, obj.CountryCode);

            if (searchResp.IsSuccess)
            {
                mCachedGuildData = searchResp.Guilds;
            }

            // Skips the redraw only when the server reports success with a null guild list.
            if (mCachedGuildData != null)
            {
                var guilds = mCachedGuildData.Take(kNumFilteredGuildsToDisplay).ToList();
                mCachedGuildData.RemoveRange(0, guilds.Count);
                mShownGuilds = guilds;
                SetData(mShownGuilds);
            }
        }

        private void OnOpenFilterButtonTapped(object sender, EventArgs touchEvent)
        {
            mView.FilterBtn.Visible = false;
            mView.OverlayFilter.Visible = true;
        }

        private void OnCloseFilterButtonTapped(object sender, EventArgs touchEvent)
        {
            mView.FilterBtn.Visible = true;
            mView.OverlayFilter.Visible = false;
        }

        /// <summary>
        /// A name missing from mFilterButtons leaves filter at the enum's default value.
        /// </summary>
        private void OnFilterRadioButtonTapped(SwfRadio sender, string previous, string current)
        {
            GuildFilterType filter;
            mFilterButtons.TryGetValue(current, out filter);
            InternalFilterOn(filter);
        }

        /// <summary>
        /// Every case keeps public guilds only and takes at most ten. An unlisted filter keeps
        /// whatever mFilteredGuildListData already holds, and the list is refreshed either way.
        /// </summary>
        private void InternalFilterOn(GuildFilterType filterType)
        {
            mView.FilterBtn.TF.SetText(filterType.GetLoc());
            switch (filterType)
            {
                case GuildFilterType.NumMembers:
                    mFilteredGuildListData = mAllGuildListData.Where(data => data.Privacy == GuildPrivacy.Public).OrderByDescending(data => data.NumMembers).Take(kNumFilteredGuildsToDisplay).ToList();
                    break;
                case GuildFilterType.Power:
                    mFilteredGuildListData = mAllGuildListData.Where(data => data.Privacy == GuildPrivacy.Public).OrderByDescending(data => data.Power).Take(kNumFilteredGuildsToDisplay).ToList();
                    break;
                case GuildFilterType.RaidPoints:
                    mFilteredGuildListData = mAllGuildListData.Where(data => data.Privacy == GuildPrivacy.Public).OrderByDescending(data => data.RaidPoints).Take(kNumFilteredGuildsToDisplay).ToList();
                    break;
                case GuildFilterType.RecentActivity:
                    // Ascending by timestamp, so the smallest LastActivityTimeStamp values come
                    // first.
                    mFilteredGuildListData = mAllGuildListData.Where(data => data.Privacy == GuildPrivacy.Public).OrderBy(data => data.LastActivityTimeStamp).Take(kNumFilteredGuildsToDisplay).ToList();
                    break;
                case GuildFilterType.Suggested:
                    // Sorted by distance from the player's level. For example, at level 20, guilds
                    // averaging 18, 25 and 21 have distances 2, 5 and 1, so they appear as 21, 18,
                    // 25.
                    mFilteredGuildListData = mAllGuildListData.Where(data => data.Privacy == GuildPrivacy.Public).OrderBy(data => Math.Abs(data.AvgLevel - PlayerProfile.Instance.PlayerLevel)).Take(kNumFilteredGuildsToDisplay).ToList();
                    break;
                default:
                    break;
            }

            RefreshGuildList();
        }
    }
}
