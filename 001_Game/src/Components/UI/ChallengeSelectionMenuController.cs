/*
 * Drives a horizontally scrolling list of challenge cards. SetListData caches the challenges with
 * active ones first, sizes the list and shows the empty-state panel when the cache is empty.
 * OnSetupView wires up the view and then calls InitList, which registers OnItemData so that each
 * card is filled from ChallengeListData by its data index. ModifyListBounds then rebuilds the
 * tiled underlay behind the cards. The Go and Preview buttons store that same index in their Data
 * and raise OnCampaignSelected with the matching challenge. OnViewDestroyed clears the cache and
 * detaches the list handlers when the view pops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using UserInterface;
using CampaignSelectionMenu = SwfInterface.CampaignSelectionMenu;

namespace Game.Components.UI
{
    [AssociatedView(typeof(CampaignSelectionMenu.SwfCampaignSelectionMenuView))]
    public class ChallengeSelectionMenuController : MenuController
    {
        protected CampaignSelectionMenu.SwfCampaignSelectionMenuView mView;

        // Frame labels.
        public const string kInactiveFrameLabel = "Inactive";
        public const string kActiveFrameLabel = "Active";
        public const string kLockedFrameLabel = "Locked";

        // Core.
        protected CampaignSelectionMenu.CampaignSelectionList mList => mView?.Campaigns?.List;

        public bool IsStageAvailable => mView?.Stage != null;
        /// <summary>
        /// Card data indices and the index stored in each button's Data both point into this list,
        /// so its order must match what the list displays.
        /// </summary>
        public List<Challenge> ChallengeListData { get; private set; } = new List<Challenge>();

        // Events.
        public event Action<Campaign> OnCampaignSelected;        

        public ChallengeSelectionMenuController() : base()
        {
        }

        /// <summary>
        /// Clears the underlay and rebuilds it from a left piece plus a tile strip that starts just
        /// past it. The strip is as wide as the wider of the viewport and the full run of cards.
        /// Example: viewport 1920 with 10 cards of width 400 and spacing 30 gives 4300; a left
        /// piece 301 wide gives xOffset 300, so the tile is 4300 + 300 + 220 = 4820 wide.
        /// </summary>
        private void ModifyListBounds()
        {
            // The same inset is used as list padding and added to the tile width, so the
            // background still reaches past the last card.
            var listInset = 220;

            var underlayBgMc = new CampaignSelectionMenu.UnderlayLeftChallenges();
            var tileClass = typeof(CampaignSelectionMenu.UnderlayTileChallengesMovieclip);

            mView.UnderlayBG.RemoveAllChildren();
            mView.UnderlayBG.AddChild(underlayBgMc);

            mList.ResizeWidth(mView.LayerMgr.LocalViewport.Width, true);
            mList.ListPadding = new ListPadding(0, 0, listInset, 30f + Game.Utils.LayoutUtils.GetInsets().Right);
            mList.OnScroll += OnListScroll;

            float bgTileItemWidth = 0f;
            // The card width is taken from the first displayed item; with no data it stays 0 and
            // the tile only spans the viewport plus offsets.
            if (mList.DataLength > 0)
            {
                var item = mList.GetDisplayedItems()[0];
                bgTileItemWidth = item.Width;
            }

            // Subtracting one makes the tile start one pixel inside the left piece.
            var xOffset = underlayBgMc.Width - 1;
            var bgTile = new TileClip(tileClass);
            bgTile.X = xOffset;
            bgTile.Width = Math.Max(mView.LayerMgr.LocalViewport.Width, mList.DataLength * (bgTileItemWidth + mList.ColumnSpacing)) + xOffset + listInset;
            bgTile.Height = underlayBgMc.Height;

            mView.UnderlayBG.AddChild(bgTile);

            // Scale to fit.
            mView.UnderlayBG.Height = UIRootNode.Instance.ScaledBounds.Height;
            // Copying ScaleY into ScaleX after the height is fitted to the screen keeps the
            // underlay's aspect ratio.
            mView.UnderlayBG.ScaleX = mView.UnderlayBG.ScaleY;
        }

        /// <summary>
        /// Moves the underlay with the list's scroll position, clamped at minus its own width.
        /// Example: position -500 gives X -500, while position -6000 with width 4820 gives -4820.
        /// </summary>
        private void OnListScroll(CSScrollEventArgs args)
        {
            var scrollWidth = mList.List.Position;
            mView.UnderlayBG.X = Math.Max(scrollWidth, -mView.UnderlayBG.Width);
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as CampaignSelectionMenu.SwfCampaignSelectionMenuView;
            mView.AnchorBounds = new Rectangle(0, 0, mView.LayerMgr.LocalViewport.Width, mView.LayerMgr.LocalViewport.Height);
            mView.Anchor(HorizontalAnchor.LEFT, 0);
            mView.Anchor(VerticalAnchor.TOP, 0);

            // Set before InitList so that ModifyListBounds already uses this spacing for the tile
            // width.
            mList.ColumnSpacing = 30f;

            mView.Pop += OnViewDestroyed;

            // Check full unlock condition to re-purpose event aka "DLC"
            PlayerProfile.Instance.CampaignProfileData.CheckAllCampaignUnlockRequirements();

            // Setup empty list text.
            mView.NotAvailable.TitleTF.SetText(Localization.ENTRY.TITLE_ACTIVITY_LOCKED);
            mView.NotAvailable.DescriptionTF.SetText(Localization.ENTRY.NO_EVENT_MESSAGE);
            // Stays hidden until SetListData finds the cache empty.
            mView.NotAvailable.Visible = false;

            // List.
            InitList();
        }

        private void InitList()
        {
            mList.OnItemSet += OnItemData;

            var layout = new HorizontalLayout();
            mList.Init(typeof(CampaignSelectionMenu.ChallengeCardMovieClip), layout);
            ModifyListBounds();

            // Places the list below the freemium bar buttons with a 30 px gap, plus half the spare
            // screen height. Example: button height 100, screen 1080 and list 600 give 100 + 30 +
            // 240 = 370.
            var yPos = (FreemiumBarController.Instance?.ViewButtonDimensions.Height ?? 0) + 30 + (UIRootNode.Instance.ScaledBounds.Height - mList.Height) / 2f;
            mList.List.Y = yPos;            
        }

        protected void DeInitList()
        {
            mList.OnItemSet -= OnItemData;
            mList.OnScroll -= OnListScroll;
        }
        
        /// <summary>
        /// Both Preview and Go route to OnGoButtonTapped. Each handler is removed before it is
        /// added, so a recycled card keeps one subscription. The info toggle is reset to its off
        /// state.
        /// </summary>
        private void SetupButtons(CampaignSelectionMenu.ChallengeCardMovieClip card, int index, bool isLocked, bool isActive)
        {
            // Set text.
            SetButtonText(card, isLocked, isActive);            

            SetButtonsVisibility(card, isLocked, isActive);

            card.PreviewBtn.Data = index;
            card.PreviewBtn.ButtonTap -= OnGoButtonTapped;
            card.PreviewBtn.ButtonTap += OnGoButtonTapped;

            // Go button.
            card.GoBtn.Data = index;
            card.GoBtn.ButtonTap -= OnGoButtonTapped;
            card.GoBtn.ButtonTap += OnGoButtonTapped;
            card.GoBtn.SetupId();

            // Info button.
            card.InfoBtnOff.ButtonTap -= OnInfoButtonTapped;
            card.InfoBtnOff.ButtonTap += OnInfoButtonTapped;
            card.InfoBtnOn.ButtonTap -= OnInfoButtonTapped;
            card.InfoBtnOn.ButtonTap += OnInfoButtonTapped;
            card.InfoBtnOn.Visible = false;
            card.InfoBtnOff.Visible = true;
        }

        /// <summary>
        /// A null list keeps the previous cache. OrderByDescending is stable, so active challenges
        /// come first and each group keeps its incoming order.
        /// </summary>
        public void SetListData(List<Challenge> list)
        {
            // Cache.
            if (list != null)
            {
                ChallengeListData = list.OrderByDescending(c => c.IsActive).ToList();
            }            

            // View might not be instantiated yet from animation.
            if (mView != null)
            {
                mList.DataLength = ChallengeListData.GetCount();
                ModifyListBounds();
            }

            // Empty.
            if (mView != null)
            {
                mView.NotAvailable.Visible = ChallengeListData.Count == 0;
            }
        }

        /// <summary>
        /// Only cards the list currently holds for a data index are refreshed; the others are
        /// filled by OnItemData when they are bound.
        /// </summary>
        public void RefreshTimers()
        {
            CampaignProfileData profile = PlayerProfile.Instance.CampaignProfileData;
            foreach(var data in ChallengeListData)
            {
                var card = mList.GetItemAtDataIndex(ChallengeListData.IndexOf(data)) as CampaignSelectionMenu.ChallengeCardMovieClip;
                if (card != null)
                {
                    SetChallengeData(card, data);

                    // EventComplete is passed as the locked/complete flag, as in OnItemData.
                    var isLocked = data.EventComplete;
                    SetButtonsVisibility(card, isLocked, data.IsActive);
                }
            }
        }

        /// <summary>
        /// The question-mark placeholder shows when swapping in the active image fails. The info
        /// overlay is hidden on every bind so a reused card starts collapsed.
        /// </summary>
        protected void SetCampaignData(CampaignSelectionMenu.ChallengeCardMovieClip card, Campaign data, int index, bool isLocked, bool isActive = true)
        {
            // Set text.
            card.TitleTF.Text = data.CampaignNameLocKey; // Localized.

            // Set background.
            card.Question.Visible = !card.ImageActive.SwapImage(data.MenuImage);
            card.ImageLocked.SwapImage(data.MenuImage);

            // Set description.
            card.Info.InfoTF.Text = data.DescriptionLoc;
            card.Info.Visible = false;

            // Set buttons.            
            SetupButtons(card, index, isLocked, isActive);
        }
                
        /// <summary>
        /// The card is taken as the tapped button's parent, and the tap inverts the overlay's
        /// current visibility.
        /// </summary>
        private void OnInfoButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_menu_campaign_info");

            // Get card.
            var senderButton = (SwfButtonSimple)sender;
            var card = (CampaignSelectionMenu.ChallengeCardMovieClip)senderButton.Parent;
            LogUtils.Assert(senderButton != null && card != null, "Invalid ButtonTap sender.");

            bool isShowingInfo = !card.Info.Visible;

            // View action.
            OnChangeInfoState(card.Info, card, isShowingInfo);
        }

        /// <summary>
        /// The base implementation shows or hides the overlay and swaps the on/off info buttons to
        /// match.
        /// </summary>
        protected virtual void OnChangeInfoState(CampaignSelectionMenu.InfoMovieClip infoOverlay, CampaignSelectionMenu.ChallengeCardMovieClip card, bool showingInfo)
        {
            infoOverlay.Visible = showingInfo;

            card.InfoBtnOn.Visible = showingInfo;
            card.InfoBtnOff.Visible = !showingInfo;
        }

        protected void TriggerSelectCampaign(Campaign campaign)
        {
            OnCampaignSelected?.Invoke(campaign);
        }

        /// <summary>
        /// Unsubscribes itself, empties the cache and detaches the list handlers.
        /// </summary>
        private void OnViewDestroyed(object sender, EventArgs args)
        {
            mView.Pop -= OnViewDestroyed;
            ChallengeListData.Clear();
            DeInitList();
        }

        protected override void OnFocusOut()
        {
            base.OnFocusOut();
        }

        // Data handling.
        protected void OnItemData(MovieClip item, int index)
        {
            if (item == null)
                return;

            // Runs when the list binds a card to a data index; non-card items are ignored.
            var card = item as CampaignSelectionMenu.ChallengeCardMovieClip;
            if (card != null)
            {
                var data = ChallengeListData[index];
                var isLocked = data.EventComplete;
                
                SetCampaignData(card, data, index, isLocked, data.IsActive);
                SetChallengeData(card, data);
            }
        }

        private void SetChallengeData(CampaignSelectionMenu.ChallengeCardMovieClip card, Challenge data)
        {            
            // Active challenges show the active image at full opacity and hide the locked one;
            // inactive ones show only the locked image at 0.7.
            card.ImageActive.Alpha = data.IsActive ? 1 : 0;
            card.ImageLocked.Alpha = data.IsActive ? 0 : 0.7f;

            // Timers.
            SetTimer(data, card.TimerFull);
            // Aligns Preview with Go, so whichever one is visible appears in the same spot.
            card.PreviewBtn.Y = card.GoBtn.Y;
        }
        
        /// <summary>
        /// Active challenges get the Active frame and the time left on the DailyLogin time checker
        /// at the current server time. Inactive ones get the Inactive frame and a days-running
        /// title with an empty timer. In both cases the value text sits 5 px after the title text.
        /// </summary>
        private void SetTimer(Challenge campaign, CampaignSelectionMenu.ThreeUpSaleTimeBacker mc)
        {
            if (campaign == null || mc == null)
                return;

            if (campaign.IsActive)
            {
                // Creation time exists.
                TimeChecker dailyLoginTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("DailyLogin");
                mc.GotoAndStop(kActiveFrameLabel);
                mc.Timer.TimerTitleTF.SetText(Localization.ENTRY.TIMER_ENDS_IN, string.Empty);
                // The timer holds a formatted duration rather than a key, so localization is
                // turned off for this field.
                mc.Timer.TimerTF.IsLocalized = false;
                mc.Timer.TimerTF.SetText(dailyLoginTimeChecker.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()).ToHumanReadableString());

                // Positioning.
                mc.Timer.TimerTF.X = mc.Timer.TimerTitleTF.X + mc.Timer.TimerTitleTF.TextWidth + 5;
            }
            else
            {
                mc.GotoAndStop(kInactiveFrameLabel);
                mc.Timer.TimerTitleTF.SetText(Localization.CAMPAIGNS.CHALLENGE_OPEN, campaign?.GetTextForDaysRunning());
                mc.Timer.TimerTF.SetText(string.Empty);

                // Positioning.
                mc.Timer.TimerTF.X = mc.Timer.TimerTitleTF.X + mc.Timer.TimerTitleTF.TextWidth + 5;
            }

            // The backer width is the end of the timer text plus the timer's offset plus a 20 px
            // margin, floored. Example: TimerTF.X 120, TextWidth 80 and Timer.X 10 give 230. It is
            // resized only when that width changes.
            int backerMcWidth = GameMath.FloorInt(mc.Timer.TimerTF.X + mc.Timer.TimerTF.TextWidth + mc.Timer.X + 20);

            if (mc.BG.Width != backerMcWidth)
            {
                mc.BG.ResizeWidth(backerMcWidth);
            }
        }

        protected void SetButtonText(CampaignSelectionMenu.ChallengeCardMovieClip card, bool isComplete, bool isActive)
        {            
            card.GoBtn.TitleTF.SetText(Localization.ENTRY.BUTTON_GO);
            // The label reads Complete only when the challenge is both complete and active;
            // otherwise it reads Preview.
            card.PreviewBtn.TitleTF.SetText((isComplete && isActive) ? Localization.ENTRY.BUTTON_COMPLETE : Localization.ENTRY.BUTTON_PREVIEW);            
        }

        protected void SetButtonsVisibility(CampaignSelectionMenu.ChallengeCardMovieClip card, bool isComplete, bool isActive)
        {
            // Exactly one of the two buttons is visible. Go shows only for an active challenge
            // that is not yet complete; Preview shows in every other case.
            card.GoBtn.Visible = isActive && !isComplete;
            card.PreviewBtn.Visible = !isActive || isComplete;
        }

        protected void OnGoButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");

            // Get campaign.
            var senderButton = (SwfButtonSimple)sender;
            LogUtils.Assert(senderButton != null, "Invalid ButtonTap sender.");            
            // Data holds the index that SetupButtons assigned, so it must still be valid in the
            // current ChallengeListData.
            var campaign = ChallengeListData[(int)senderButton.Data];

            // View action.
            TriggerSelectCampaign(campaign);
        }
    }
}
