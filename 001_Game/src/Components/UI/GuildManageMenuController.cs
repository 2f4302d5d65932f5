/*
 * Runs the guild management menu: it shows the guild's name, description, member count, privacy,
 * country flag and logo, and lists the guild's members sorted by level. OnSetupView builds the
 * view and two panes that live on the Menu layer: a bottom bar with promote, demote and remove
 * buttons, and a pane with a plain member list and a checkbox list. Layout is recomputed and all
 * data is redrawn whenever the stage resizes. Taps on checkbox items collect member credentials
 * that the promote and demote calls send to the server; a successful reply replaces the shared
 * guild data and redraws the menu. Leaving the guild goes through a confirmation popup and raises
 * OnLeaveGuild on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface;
using static UserInterface.UIUtils;
using Common;
using Game.Utils;

namespace Game.Components.UI
{
    /// <summary>
    /// Needs SetGuild to be called before the view is set up, because OnSetupView ends in SetData,
    /// which reads mGuildData.Members with no null check.
    /// </summary>
    [AssociatedView(typeof(SwfInterface.GuildManage.SwfGuildManageMenuView))]
	public class GuildManageMenuController : MenuController
    {
        /// <summary>
        /// Set in OnSetupView; SetGuild and ResizeElements check it so they do nothing useful
        /// before setup.
        /// </summary>
        private SwfInterface.GuildManage.SwfGuildManageMenuView mView;
        private SwfInterface.GuildManage.BottomBar mBottomBar;
        /// <summary>
        /// Created by SetupMemberLists; MemberList and LeaderList below return null until then.
        /// </summary>
        private SwfInterface.GuildManage.MemberListsPane mMemberLists;

        private GuildData mGuildData;
        /// <summary>
        /// The member rows sorted by level, highest first. Both list item callbacks index into this
        /// list, so its order decides which member each row shows.
        /// </summary>
        private List<GuildMemberData> mGuildMemberData;

        /// <summary>
        /// Credentials of the members whose checkboxes are ticked. SetData replaces it with an
        /// empty list, so any refresh, including a stage resize, clears the selection.
        /// </summary>
        private List<string> mSelectedGuildMembers;

        private SwfInterface.GuildManage.MemberMembersList MemberList => mMemberLists?.MembersListMember;
        private SwfInterface.GuildManage.LeaderMembersList LeaderList => mMemberLists?.MembersListLeader;
        /// <summary>
        /// A single popup instance is reused for every logo edit.
        /// </summary>
        private GuildLogoCreatorPopupController mLogoCreatorPopup = new GuildLogoCreatorPopupController();

        private bool bIsManager = false;

        public event Action OnLeaveGuild;

        /// <summary>
        /// Order matters here: both panes must exist before ResizeElements reads their sizes, and
        /// the titles and buttons need mView assigned.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            // Runs before mView is replaced, so the resize handler is removed from the old view's
            // stage and the old panes leave the Menu layer before new ones are added.
            CleanupAndDispose();

            mView = view as SwfInterface.GuildManage.SwfGuildManageMenuView;

            mView.Stage.StageResized += OnStageResized;

            SetupBottomBar();
            SetupMemberLists();

            SetupTitles();
            SetupButtons();

            ResizeElements();
            SetData();
        }

        public void CleanupAndDispose()
        {
            if (mView != null)
            {
                mView.Stage.StageResized -= OnStageResized;
            }

            UIRootNode uIRootNode = UIRootNode.Instance;

            uIRootNode.RemoveFromLayer(UILayer.Menu, mBottomBar);
            uIRootNode.RemoveFromLayer(UILayer.Menu, mMemberLists);
        }

        /// <summary>
        /// Before setup only the reference is stored; OnSetupView draws it later. After setup the
        /// menu is redrawn at once.
        /// </summary>
        public void SetGuild(GuildData guild)
        {
            mGuildData = guild;

            if (mView != null)
            {
                SetData();
            }
        }

        private void OnStageResized(object sender, EventArgs e)
        {
            ResizeElements();

            SetData();
        }

        /// <summary>
        /// Fits both lists to the space left on the stage. Example: a stage of 1920 by 1080, a 120
        /// high bottom bar and a 60 high freemium bar give a height of 1080 - 120 - 60 = 900. With
        /// a view 600 wide at X 0 and insets of 40 left and 0 right, the width is 1920 - 600 + 0 -
        /// (40 + 0) * 2 - 10 = 1230. Each list then gets that size minus its own X or Y.
        /// </summary>
        private void ResizeElements()
        {
            if (mView == null || mView.IsDisposed) return;

            LegoSafeAreaInsets insets = LayoutUtils.GetInsets();
            Rectangle rstageBounds = UIRootNode.Instance.ScaledBounds;

            float movieHeight = rstageBounds.Height - mBottomBar.Height;
            float freemiumHeight = FreemiumBarController.Instance?.ViewDimensions.Height ?? 0;
            movieHeight -= freemiumHeight;

            float fInsetsPadding = (insets.Left + insets.Right) * 2;

            float movieWidth = rstageBounds.Width - mView.Width + mView.X - fInsetsPadding - 10;

            MemberList.Resize(movieWidth - MemberList.X, movieHeight - MemberList.Y, true);
            LeaderList.Resize(movieWidth - LeaderList.X, movieHeight - LeaderList.Y, true);

            // Keeps the filter bar right-aligned, 10 units inside the list's right edge.
            mMemberLists.Filters.X = movieWidth - mMemberLists.Filters.Width - 10;

            PositionElements();

            // Only the list in use gets a mask. The old mask is removed first so masks don't pile
            // up across resizes.
            if (bIsManager)
            {
                LeaderList.RemoveMask();
                // Turns a fixed 25 unit fade into a fraction of the list height. For a 500 high
                // list this is 0.05, so the stops are 0, 0.05, 0.95 and 1, and the fade covers 25
                // units at both top and bottom.
                float gradientPercent = 25f / LeaderList.Height;
                LeaderList.AddGradientMask(new float[] {0, gradientPercent, 1 - gradientPercent, 1});
            }
            else
            {
                MemberList.RemoveMask();
                float gradientPercent = 25f / MemberList.Height;
                MemberList.AddGradientMask(new float[] {0, gradientPercent, 1 - gradientPercent, 1});
            }
        }

        private void PositionElements()
        {
            // The view sits at the left edge, 100 from the top, and the lists pane is anchored
            // directly to its right edge at the same height.
            mView.LegoAnchor(HorizontalAnchor.Left, 0);
            mView.LegoAnchor(VerticalAnchor.Top, 100);
            
            mBottomBar.LegoAnchor(HorizontalAnchor.Right, -50);
            mBottomBar.LegoAnchor(VerticalAnchor.Bottom);

            mMemberLists.LegoAnchor(HorizontalAnchor.Left, (mView.X + mView.Width));
            mMemberLists.LegoAnchor(VerticalAnchor.Top, 100);
        }

        private void SetupBottomBar()
        {
            mBottomBar = new SwfInterface.GuildManage.BottomBar();
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mBottomBar);

            mBottomBar.PromoteBtn.TF.IsUpperCase = true;
            mBottomBar.DemoteBtn.TF.IsUpperCase = true;
            mBottomBar.RemoveBtn.TF.IsUpperCase = true;

            mBottomBar.PromoteBtn.TF.SetText(Localization.GUILDS.BUTTON_PROMOTE);
            mBottomBar.DemoteBtn.TF.SetText(Localization.GUILDS.BUTTON_DEMOTE);
            mBottomBar.RemoveBtn.TF.SetText(Localization.GUILDS.BUTTON_REMOVE);

            mBottomBar.PromoteBtn.ButtonTap += OnPromoteButtonTapped;
            mBottomBar.DemoteBtn.ButtonTap += OnDemoteButtonTapped;
            mBottomBar.RemoveBtn.ButtonTap += OnRemoveButtonTapped;
        }

        private void SetupMemberLists()
        {
            mMemberLists = new SwfInterface.GuildManage.MemberListsPane();
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mMemberLists);

            mMemberLists.Filters.FilterBtn.TF.IsUpperCase = true;
            mMemberLists.Filters.SortBtn.TF.IsUpperCase = true;

            mMemberLists.Filters.FilterBtn.TF.SetText(Localization.ENTRY.FILTER_ALL);
            mMemberLists.Filters.SortBtn.TF.SetText(Localization.ENTRY.BUTTON_SORT);

            // The filter and sort buttons get their text but stay hidden.
            mMemberLists.Filters.Visible = false;

            // A negative spacing of -20 makes consecutive rows overlap by 20 units.
            MemberList.Init(typeof(SwfInterface.GuildManage.MemberItemMovieClip), new VerticalLayout() { VSpacing = -20 });
            MemberList.OnItemSet += OnMemberItemSet;

            // The leader list uses checkbox items, so its tap handler can read each item's checked
            // state.
            LeaderList.Init(typeof(SwfInterface.GuildManage.MemberItemCheckBox), new VerticalLayout() { VSpacing = -20 });
            LeaderList.OnItemSet += OnLeaderItemSet;
            LeaderList.OnItemTapped += OnLeaderItemTapped;
        }

        private void SetupTitles()
        {
            mView.GuildInfo.MembersTitleTF.SetText(Localization.GUILDS.MEMBERS_TITLE);
            mView.GuildInfo.AwesomenessTitleTF.SetText(Localization.GUILDS.GUILD_POWER);
            mView.LeaveBtn.TF.SetText(Localization.GUILDS.BUTTON_LEAVE_GUILD);

            mView.GuildInfo.AwesomenessAmountTF.Visible = false;
            mView.GuildInfo.AwesomenessBacker.Visible = false;
            mView.GuildInfo.AwesomenessTitleTF.Visible = false;
        }

        private void SetupButtons()
        {
            mView.LeaveBtn.ButtonTap += OnLeaveButtonTapped;
            mView.EditBtn.ButtonTap += LaunchLogoCreator;
        }

        private void SetData()
        {
            // If the local player's credential is not found among the members, the rank stays
            // Member and the read-only layout is used.
            GuildRank playerRank = GuildRank.Member;
            GuildMemberData myMemberData = mGuildData.Members.Find(x => x.Credential == TorNetServerManager.Instance.Credential);
            if (myMemberData != null)
            {
                playerRank = myMemberData.Rank;
            }

            bIsManager = playerRank != GuildRank.Member;
            bIsManager = false;
            // Picks the view frame matching the role. The bottom bar and the logo edit button are
            // shown only in the manager layout.
            mView.GotoAndStop(bIsManager ? "Leader" : "Member");
            mBottomBar.Visible = mView.EditBtn.Visible = bIsManager;

            mSelectedGuildMembers = new List<string>();

            mView.GuildInfo.TitleTF.SetText(mGuildData.GuildName);
            mView.GuildInfo.DescriptionTF.SetText(Localization.GUILDS.GUILD_DESC, mGuildData.Seriousness.GetLoc(), mGuildData.RaidFrequency.GetLoc());
            mView.GuildInfo.MembersAmountTF.SetText("{0} / {1}", mGuildData.NumMembers, mGuildData.MaxMembers);
            mView.GuildInfo.AwesomenessAmountTF.SetText(mGuildData.Power);
            mView.GuildInfo.PrivacyTF.SetText(mGuildData.Privacy.GetLoc());

            IReadOnlyList<GameDatabase.CountryCodeInfo> countries = GameDatabase.Instance.Countries;

            // An empty country code shows the flag of the first country in the database. A code
            // that matches no country leaves the current flag unchanged, because FindIndex returns
            // -1.
            if (mGuildData.CountryCode != string.Empty)
            {
                int index = countries.FindIndex(country => country.Code == mGuildData.CountryCode);

                if (index >= 0 && index < countries.Count)
                {
                    mView.GuildInfo.CountryImage.SwapImage("Menus/images/countryflags/" + countries[index].FlagPath, MovieClipScaleMode.None);
                }
            }
            else
            {
                mView.GuildInfo.CountryImage.SwapImage("Menus/images/countryflags/" + countries[0].FlagPath, MovieClipScaleMode.None);
            }

            // Draws the stored logo. The icon and both tints come from mGuildData, so any later
            // SetData overwrites a logo that was changed in the popup.
            mView.GuildInfo.Logo.Icon.SwapImage(mGuildData.IconPath, MovieClipScaleMode.None);

            Color32 backgroundColor = ColorUtils.Color32FromRGB(mGuildData.IconBackerColor);
            Color32 borderColor = ColorUtils.Color32FromRGB(mGuildData.IconBorderColor);

            UIUtils.Tint(mView.GuildInfo.Logo.BackgroundTint, backgroundColor);
            UIUtils.Tint(mView.GuildInfo.Logo.BorderTint, borderColor);

            // The header fields above come from mGuildData, but the member rows come from the
            // server manager's MyGuildData through GetGuildMembers.
            UpdateList(GetGuildMembers());
        }

        private void UpdateList(List<GuildMemberData> membersList)
        {
            // The sort is stable, so members with the same level keep the order the source list
            // gave them.
            mGuildMemberData = membersList.OrderByDescending(m => m.Level).ToList();

            // Only the list for the current role gets a row count, and so only that list's item
            // callback runs.
            if (bIsManager)
            {
                LeaderList.DataLength = mGuildMemberData.GetCount();
            }
            else
            {
                MemberList.DataLength = mGuildMemberData.GetCount();
            }

            mMemberLists.MemberCountTF.SetText(string.Format("MEMBERS ({0})", mGuildMemberData.GetCount()));
        }

        /// <summary>
        /// Copies the members into a new list, so sorting in UpdateList leaves the shared data
        /// unchanged. If there is no guild data the list is empty and zero rows are shown.
        /// </summary>
        private List<GuildMemberData> GetGuildMembers()
        {
            List<GuildMemberData> data = new List<GuildMemberData>();

            if (TorNetServerManager.Instance.MyGuildData != null)
            {
                data.AddRange(TorNetServerManager.Instance.MyGuildData.Members);
            }

            return data;
        }

        private void OnMemberItemSet(MovieClip clip, int index)
        {
            var item = clip as SwfInterface.GuildManage.MemberItemMovieClip;

            GuildMemberData mdata = mGuildMemberData[index];
            float fWidth = MemberList.Width;

            // Stretches the row background to the list width and puts the raid panel on the right
            // edge; the panel is then hidden at the end of this method.
            item.BG.ResizeWidth(fWidth);

            item.Raid.X = fWidth - item.Raid.Width;

            item.LevelTF.SetText(mdata.Level);
            item.LevelTF.VAlign = TextFormatVAlign.MIDDLE;

            item.NameTF.SetText(mdata.PlayerName.GetFormattedName());

            // Plain members have no rank label, so the name is centred vertically. Higher ranks
            // align the name to the top and show the localized rank.
            if (mdata.Rank == GuildRank.Member)
            {
                item.NameTF.VAlign = TextFormatVAlign.MIDDLE;
                item.RankTF.Visible = false;
            }
            else
            {
                item.NameTF.VAlign = TextFormatVAlign.TOP;
                item.RankTF.Visible = true;
                item.RankTF.SetText(mdata.Rank.GetLoc());
            }

            item.Raid.Visible = false;
        }

        private void OnLeaderItemSet(MovieClip clip, int index)
        {
            var item = clip as SwfInterface.GuildManage.MemberItemCheckBox;
            GuildMemberData mdata = mGuildMemberData[index];

            float fWidth = MemberList.Width;

            item.BG.ResizeWidth(fWidth - item.BG.X);
            item.Raid.X = fWidth - item.Raid.Width;

            item.LevelTF.SetText(mdata.Level);
            item.LevelTF.VAlign = TextFormatVAlign.MIDDLE;

            item.NameTF.SetText(mdata.PlayerName);

            if (mdata.Rank == GuildRank.Member)
            {
                item.NameTF.VAlign = TextFormatVAlign.MIDDLE;
                item.RankTF.Visible = false;
            }
            else
            {
                item.NameTF.VAlign = TextFormatVAlign.TOP;
                item.RankTF.Visible = true;
                item.RankTF.SetText(mdata.Rank.GetLoc());
            }

            item.Raid.RaidTicketsTitleTF.SetText(Localization.GUILDS.DAILY_RAID_TICKETS);
            item.Raid.RaidTicketsTF.SetText(mdata.DailyRaidTickets);

            // Each time a row is filled, its checkbox is set again from the selection list, so a
            // ticked member stays ticked however often the row is redrawn.
            item.SetCheckState(mSelectedGuildMembers.Contains(mdata.Credential), false);
        }

        /// <summary>
        /// Reads the checked state after the tap. A ticked item adds the member's credential to the
        /// selection and an unticked item removes it.
        /// </summary>
        private void OnLeaderItemTapped(MovieClip clip, int index)
        {
            var item = clip as SwfInterface.GuildManage.MemberItemCheckBox;
            GuildMemberData mdata = mGuildMemberData[index];

            if (item.Checked)
            {
                mSelectedGuildMembers.Add(mdata.Credential);
            }
            else
            {
                mSelectedGuildMembers.Remove(mdata.Credential);
            }
        }

        private void OnLeaveButtonTapped(object sender, EventArgs touchEvent)
        {
            NotificationPopupController notificationPopupController = new NotificationPopupController();
            notificationPopupController.PushOnTop();

            GameSoundManager.Instance.PlaySound("play_menu_popup");

            notificationPopupController.SetTitle(Localization.GUILDS.LEAVE_GUILD_TITLE);
            notificationPopupController.SetDescription(Localization.GUILDS.LEAVE_GUILD_MESSAGE);
            notificationPopupController.SetButtonText(Localization.GUILDS.BUTTON_LEAVE_GUILD);

            // Only confirming starts the leave request; it runs in the background and the popup
            // does not wait for it.
            notificationPopupController.OnConfirm += () => AsyncLeaveGuild();
        }

        /// <summary>
        /// Sends nothing unless the player has guild data with a group id. On success it clears the
        /// shared guild data and raises OnLeaveGuild; on failure nothing changes.
        /// </summary>
        private async void AsyncLeaveGuild()
        {
            if (TorNetServerManager.Instance.MyGuildData != null && !string.IsNullOrEmpty(TorNetServerManager.Instance.MyGuildData.GroupId))
            {
                LeaveGuildResponse resp = await TorNetServerManager.Instance.LeaveGuild();

                if (resp.IsSuccess)
                {
                    GameSoundManager.Instance.PlaySound("play_menu_guilds_leave");
                    TorNetServerManager.Instance.MyGuildData = null;
                    OnLeaveGuild?.Invoke();
                }
            }
        }

        private void LaunchLogoCreator(object sender, EventArgs e)
        {
            // Array.IndexOf gives -1 when the stored value is not in the table, and Math.Max turns
            // that into 0. So a colour or decal that is not listed opens the popup on the first
            // entry.
            int backgroundIndex = Math.Max(0, Array.IndexOf(GuildCreateMenuController.Colors, mGuildData.IconBackerColor));
            int borderIndex = Math.Max(0, Array.IndexOf(GuildCreateMenuController.Colors, mGuildData.IconBorderColor));
            int decalIndex = Math.Max(0, Array.IndexOf(GuildCreateMenuController.DecalIcons, mGuildData.IconId));

            mLogoCreatorPopup.SetIconData(backgroundIndex, borderIndex, decalIndex);
            mLogoCreatorPopup.PushOnTop();
            // The handler is added on every launch and removed only in the confirm handler, which
            // runs once for each confirmed edit.
            mLogoCreatorPopup.OnLogoConfirmed += MLogoCreatorPopup_OnLogoConfirmed;
        }

        /// <summary>
        /// The indexes refer to the same Colors and DecalIcons tables that LaunchLogoCreator used
        /// to set up the popup. Only the displayed logo changes here.
        /// </summary>
        private void MLogoCreatorPopup_OnLogoConfirmed(int backgroundIndex, int borderIndex, int decalIndex)
        {
            mView.GuildInfo.Logo.Icon.SwapImage(UIUtils.GuildIconPath(GuildCreateMenuController.DecalIcons[decalIndex]), MovieClipScaleMode.None);

            Color32 backgroundColor = ColorUtils.Color32FromRGB(GuildCreateMenuController.Colors[backgroundIndex]);
            Color32 borderColor = ColorUtils.Color32FromRGB(GuildCreateMenuController.Colors[borderIndex]);

            UIUtils.Tint(mView.GuildInfo.Logo.BackgroundTint, backgroundColor);
            UIUtils.Tint(mView.GuildInfo.Logo.BorderTint, borderColor);

            // lets clean up!
            mLogoCreatorPopup.OnLogoConfirmed -= MLogoCreatorPopup_OnLogoConfirmed;
            mLogoCreatorPopup.PopIfTopmost(true);
        }

        private async void OnPromoteButtonTapped(object sender, EventArgs touchEvent)
        {
            // Sends every selected credential in one request. On success the guild is rebuilt from
            // the server reply and stored as MyGuildData, and SetData redraws the rows and clears
            // the selection.
            if (mSelectedGuildMembers.Count > 0)
            {
                PromoteClanMemberResponse resp = await TorNetServerManager.Instance.PromoteClanMember(mSelectedGuildMembers);

                if (resp.IsSuccess)
                {
                    GuildData gd = new GuildData();
                    gd.PopulateFromGuildServerData(resp.guildServerData);
                    TorNetServerManager.Instance.MyGuildData = gd;
                    SetData();
                }
            }
        }

        /// <summary>
        /// Mirrors promotion: it demotes the whole selection, and a successful reply replaces
        /// MyGuildData and redraws the menu.
        /// </summary>
        private async void OnDemoteButtonTapped(object sender, EventArgs touchEvent)
        {
            if (mSelectedGuildMembers.Count > 0)
            {
                DemoteClanMemberResponse resp = await TorNetServerManager.Instance.DemoteClanMember(mSelectedGuildMembers);

                if (resp.IsSuccess)
                {
                    GuildData gd = new GuildData();
                    gd.PopulateFromGuildServerData(resp.guildServerData);
                    TorNetServerManager.Instance.MyGuildData = gd;
                    SetData();
                }
            }
        }

        private void OnRemoveButtonTapped(object sender, EventArgs touchEvent)
        {
            if (mSelectedGuildMembers.Count > 0)
            {

            }
        }
    }
}
