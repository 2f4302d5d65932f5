/*
 * Drives a horizontally scrolling menu of event cards. OnSetupView anchors the view, hides the
 * empty-state panel, sets up the list with event card clips and builds a tiled background under
 * it. SetListData filters the campaign manager's events into EventListData. The list then calls
 * OnItemData for each displayed card, which fills in its title, images, buttons, timer and banner
 * from the entry at that index. Go and Preview taps read the stored index back to raise
 * OnCampaignSelected, and RefreshTimers updates countdowns on cards already shown. When the view
 * pops, handlers are detached and the data is cleared.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

using Ixtarex.Engine;
using Game.Utils;

using Common;
using Game.Components.Notifications;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfInterface.CampaignSelectionMenu.SwfCampaignSelectionMenuView))]
    public class EventSelectionMenuController : MenuController
    {
        #region Fields

        /// <summary>
        /// Cast from the IUIView in OnSetupView. Most members use it without a null check and rely
        /// on setup having run; SetListData is the exception and can fill EventListData before a
        /// view exists.
        /// </summary>
        protected SwfInterface.CampaignSelectionMenu.SwfCampaignSelectionMenuView mView;

        /// <summary>
        /// Destroyed and cleared both on focus loss and when the view pops; the null-conditional
        /// call makes a repeated teardown harmless.
        /// </summary>
        private Ixtarex.Engine.GameObject mEventGameObject;

        /// <summary>
        /// Card frame labels picked by SetEventData: a locked event goes to Locked whatever its
        /// activity, otherwise Active or Inactive follows EventTimeInfo.EventActive.
        /// </summary>
        public const string kInactiveFrameLabel = "Inactive";
        public const string kActiveFrameLabel = "Active";
        public const string kLockedFrameLabel = "Locked";

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Positions here are the list's data indexes: buttons store them in Data and OnItemData
        /// reads them back. SetListData replaces the whole list, and it is emptied when the view
        /// pops.
        /// </summary>
        public List<EventCampaignData> EventListData { get; private set; } = new List<EventCampaignData>();

        /// <summary>
        /// Evaluates to null until a view with a campaign list is set.
        /// </summary>
        protected SwfInterface.CampaignSelectionMenu.CampaignSelectionList mList => mView?.Campaigns?.List;

        public bool IsStageAvailable => mView?.Stage != null;

        #endregion // Properties

        #region Events

        /// <summary>
        /// Raised with the chosen Event and whether its entry is replayable, from both Go and
        /// Preview taps.
        /// </summary>
        public event Action<Event, bool> OnCampaignSelected;

        #endregion // Events

        #region Private methods

        /// <summary>
        /// Rebuilds the background behind the list: clears UnderlayBG, adds the left piece, then a
        /// tiled strip sized to the wider of the viewport and the full row of cards. Example:
        /// viewport 1000, five cards 300 wide with spacing 30 gives max(1000, 1650) = 1650, plus
        /// the tile's X and 220. It runs from InitList, SetListData and RefreshData, so the width
        /// follows the data length.
        /// </summary>
        private void ModifyListBounds()
        {
            // Used both as the list's left padding and as extra tile width, so the background also
            // covers the padded area.
            int bgLeftExtension = 220;

            SwfInterface.SwfMovieClip underlayLeft = new SwfInterface.CampaignSelectionMenu.UnderlayLeftEvents();
            mView.UnderlayBG.RemoveAllChildren();
            mView.UnderlayBG.AddChild(underlayLeft);

            mList.ResizeWidth(mView.LayerMgr.LocalViewport.Width, true);
            mList.ListPadding = new ListPadding(0, 0, bgLeftExtension, 50f + LayoutUtils.GetInsets().Right);
            // Removing before adding keeps a single subscription, since this method runs many
            // times.
            mList.OnScroll -= OnListScroll;
            mList.OnScroll += OnListScroll;

            float itemWidth = 0;

            // Card width is taken from the first displayed card; with no data it stays 0, so the
            // tile covers only the viewport plus the offsets.
            if (mList.DataLength > 0)
            {
                var firstItem = mList.GetDisplayedItems()[0];
                itemWidth = firstItem.Width;
            }

            // The strip starts one pixel inside the left piece's right edge, so the two overlap.
            var underlayTileX = underlayLeft.Width - 1;
            var underlayTile = new TileClip(typeof(SwfInterface.CampaignSelectionMenu.UnderlayTileEventsMovieclip))
            {
                X = underlayTileX,
                Width = Math.Max(mView.LayerMgr.LocalViewport.Width, (mList.DataLength * (itemWidth + mList.ColumnSpacing))) + underlayTileX + bgLeftExtension,
                Height = underlayLeft.Height,
            };
            mView.UnderlayBG.AddChild(underlayTile);

            // Height fits the scaled root height, and X scale then copies Y scale to keep the
            // art's proportions.
            mView.UnderlayBG.Height = UIRootNode.Instance.ScaledBounds.Height;
            mView.UnderlayBG.ScaleX = mView.UnderlayBG.ScaleY;

            // Runs on every rebuild, so the existing mask is removed before the gradient mask is
            // added.
            mList.RemoveMask();
            mList.AddGradientMask();
        }

        /// <summary>
        /// Keeps the background moving with the list. It is clamped at minus its own width so it
        /// never slides further left than that. The args are unused, which lets RefreshData pass
        /// null just to resync.
        /// </summary>
        private void OnListScroll(CSScrollEventArgs args)
        {
            float listPosition = mList.List.Position;
            mView.UnderlayBG.X = Math.Max(listPosition, -mView.UnderlayBG.Width);
        }
        #endregion // Private methods

        #region Overrdes

        #region MenuController

        /// <summary>
        /// Column spacing is set before InitList because ModifyListBounds uses it for the
        /// background width.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfInterface.CampaignSelectionMenu.SwfCampaignSelectionMenuView;
            // Bounds span the whole local viewport, with the view pinned to the bottom-right
            // corner.
            mView.AnchorBounds = new Rectangle(0f, 0f, mView.LayerMgr.LocalViewport.Width, mView.LayerMgr.LocalViewport.Height);
            mView.Anchor(HorizontalAnchor.RIGHT);
            mView.Anchor(VerticalAnchor.BOTTOM);

            mList.ColumnSpacing = 30f;

            mView.Pop += OnViewDestroyed;

            PlayerProfile.Instance.CampaignProfileData.CheckAllCampaignUnlockRequirements();

            mView.NotAvailable.TitleTF.SetText(Localization.ENTRY.TITLE_ACTIVITY_LOCKED);
            mView.NotAvailable.DescriptionTF.SetText(Localization.ENTRY.NO_EVENT_MESSAGE);
            mView.NotAvailable.Visible = false;

            InitList();
        }

        #endregion // Overrdes

        #region CampaignSelectionMenuController

        #region Initialization

        /// <summary>
        /// Attaches the per-item fill handler, sets up the list horizontally with event card clips,
        /// builds the background and then places the cards vertically.
        /// </summary>
        private void InitList()
        {
            mList.OnItemSet += OnItemData;
            var listLayout = new HorizontalLayout();
            mList.Init(typeof(SwfInterface.CampaignSelectionMenu.EventCardMovieClip), listLayout, true);
            ModifyListBounds();

            FreemiumBarController freemiumBar = FreemiumBarController.Instance;
            // Height falls back to 0 when there is no freemium bar instance.
            float freemiumBarHeight = freemiumBar?.ViewButtonDimensions.Height ?? 0f;
            float diffBetweenBgAndMask = UIRootNode.Instance.ScaledBounds.Height - mList.Height;
            // Example: bar height 80, root height 1000 and list height 700 give Y = 80 + 30 + 150
            // = 260.
            mList.List.Y = freemiumBarHeight + 30f + diffBetweenBgAndMask / 2f; // 30 space between bg and cards  
        }

        /// <summary>
        /// Detaches only the list handlers; button handlers stay on the cards.
        /// </summary>
        protected void DeInitList()
        {
            mList.OnItemSet -= OnItemData;
            mList.OnScroll -= OnListScroll;
        }

        /// <summary>
        /// Runs each time a card is filled. It stores the data index in both buttons so
        /// OnGoButtonTapped can find the entry, and remove-then-add keeps one handler per button.
        /// Both Go and Preview route to the same handler. It ends in the info-hidden layout,
        /// matching OnChangeInfoState with false.
        /// </summary>
        private void SetupButtons(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, int index, bool isLocked, bool isActive)
        {
            // Set Go/Preview button texts
            SetButtonText(card, isLocked, isActive);

            SetButtonsVisibility(card, isLocked, isActive);

            card.PreviewBtn.Data = index;
            card.PreviewBtn.ButtonTap -= OnGoButtonTapped;
            card.PreviewBtn.ButtonTap += OnGoButtonTapped;

            card.GoBtn.Data = index;
            card.GoBtn.ButtonTap -= OnGoButtonTapped;
            card.GoBtn.ButtonTap += OnGoButtonTapped;

            card.GoBtn.SetupId();

            card.InfoBtnOff.ButtonTap -= OnInfoButtonTapped;
            card.InfoBtnOff.ButtonTap += OnInfoButtonTapped;

            card.InfoBtnOn.ButtonTap -= OnInfoButtonTapped;
            card.InfoBtnOn.ButtonTap += OnInfoButtonTapped;

            card.InfoBtnOn.Visible = false;
            card.InfoBtnOff.Visible = true;
            card.EarnShardsTF.Visible = true;
            card.EventBanner.Visible = true;
        }

        /// <summary>
        /// The base version ignores the lock and active flags; overrides can vary the text by them.
        /// </summary>
        protected virtual void SetButtonText(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, bool isLocked, bool isActive)
        {
            card.GoBtn.TitleTF.Text = Localization.ENTRY.BUTTON_GO;
            card.PreviewBtn.TitleTF.Text = Localization.ENTRY.BUTTON_PREVIEW;
        }

        /// <summary>
        /// Unlocked and active shows Go; unlocked and inactive shows Preview; locked shows neither
        /// button.
        /// </summary>
        protected virtual void SetButtonsVisibility(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, bool isLocked, bool isActive)
        {
            card.GoBtn.Visible = !isLocked && isActive;
            card.PreviewBtn.Visible = !isLocked && !isActive;
        }

        /// <summary>
        /// Order matters: new data, new background, resync the background to the list position,
        /// scroll back to 0, then redraw the visible cards.
        /// </summary>
        public void RefreshData()
        {
            SetListData();
            ModifyListBounds();
            OnListScroll(null);
            mList.Value = 0;
            mList.RefreshCurrent();
        }

        /// <summary>
        /// The placeholder appears when swapping the active image reports failure. The info overlay
        /// always starts hidden.
        /// </summary>
        protected void SetCampaignData(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, Campaign data, int index, bool isLocked, bool isActive = true)
        {
            //Set main info
            card.TitleTF.Text = data.CampaignNameLocKey;

            // Set image
            card.Question.Visible = !card.ImageActive.SwapImage(data.MenuImage);
            // The locked image gets the same art, so either alpha state set by SetEventData shows
            // it.
            card.ImageLocked.SwapImage(data.MenuImage);
            // Set chapter info
            card.Info.InfoTF.Text = data.DescriptionLoc;
            card.Info.Visible = false;

            // Setup texts
            SetCampaignLockText(card, data, isLocked);

            // Setup buttons
            SetupButtons(card, index, isLocked, isActive);
        }

        /// <summary>
        /// Both texts are empty for unlocked campaigns; for locked ones the requirements text is
        /// null if GetLocks returns null.
        /// </summary>
        protected virtual void SetCampaignLockText(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, Campaign data, bool isLocked)
        {
            card.RequirementsTitleTF.Text = isLocked ? Localization.ENTRY.HOW_TO_UNLOCK : string.Empty;
            card.RequirementsTF.Text = isLocked ? data.GetLocks()?.GetAllLocksDescription() : string.Empty;
        }

        /// <summary>
        /// Finds the card as the tapped button's parent, looks up its child named "Info" and flips
        /// that overlay's visibility.
        /// </summary>
        private void OnInfoButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_menu_campaign_info");

            var button = sender as SwfInterface.SwfButtonSimple;
            var eventCard = button?.Parent as SwfInterface.CampaignSelectionMenu.EventCardMovieClip;
            LogUtils.Assert(button != null && eventCard != null, "Invalid ButtonTap sender.");

            var infoOverlay = eventCard.GetChildByName<SwfInterface.CampaignSelectionMenu.InfoMovieClip>("Info");
            LogUtils.Assert(infoOverlay != null, "Can't find campaign card info overlay.");

            var showingInfo = !infoOverlay.Visible;
            OnChangeInfoState(infoOverlay, eventCard, showingInfo);
        }

        /// <summary>
        /// Showing the overlay hides the earn text and the banner and swaps which info button is
        /// visible; hiding it reverses this.
        /// </summary>
        protected virtual void OnChangeInfoState(SwfInterface.CampaignSelectionMenu.InfoMovieClip infoOverlay, SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, bool showingInfo)
        {
            infoOverlay.Visible = showingInfo;
            card.InfoBtnOn.Visible = showingInfo;
            card.InfoBtnOff.Visible = !showingInfo;
            card.EarnShardsTF.Visible = !showingInfo;
            card.EventBanner.Visible = !showingInfo;
        }

        protected void TriggerSelectCampaign(Event eventCampaign, bool isReplayable)
        {
            OnCampaignSelected?.Invoke(eventCampaign, isReplayable);
        }

        #endregion // Initialization

        #region Handling list events

        /// <summary>
        /// Keeps active events that are replayable, or that still have an incomplete chapter.
        /// Inactive events, and events whose chapters are all complete or that have no chapters,
        /// are dropped. Example: three chapters with 0 and 1 complete stops at i = 2 and keeps the
        /// event.
        /// </summary>
        public void SetListData()
        {
            CampaignProfileData profileData = PlayerProfile.Instance.CampaignProfileData;

            EventListData = CampaignManagerComponent.Instance.GetEventListData(true).Where(e =>
            {
                if (!e.EventTimeInfo.EventActive)
                    return false;
                else if (e.Replayable)
                {
                    // Events that are replayable always displayed as available (timer checks should be done before this)
                    return true;
                }
                else
                {
                    for (int i = 0; i < e.Campaign.Chapters.Count; ++i)
                    {
                        if (!profileData.IsChapterComplete(e.Campaign, i))
                        {
                            // If at least one chapter of the campaign is not complete, it is still active
                            return true;
                        }
                    }

                    // Current campaign is not active
                    return false;
                }
            }).ToList();

            // View-dependent updates are skipped when no view is set, leaving only EventListData
            // filled.
            if (mView != null)
            {
                // DataLength is set before ModifyListBounds because the background width reads it.
                mList.DataLength = EventListData.GetCount();
                ModifyListBounds();
                // The empty-state panel appears only when the filter left no events.
                mView.NotAvailable.Visible = EventListData.Count == 0;
            }
        }

        /// <summary>
        /// Only events with a nonzero EndTime are updated. A card is null when its entry isn't
        /// currently displayed, and such entries are skipped. Button visibility is reapplied
        /// because EventActive can change over time.
        /// </summary>
        public void RefreshTimers()
        {
            foreach (EventCampaignData evium in EventListData)
            {
                if (evium.EndTime != 0)
                {
                    SwfInterface.CampaignSelectionMenu.EventCardMovieClip card = mList.GetItemAtDataIndex(EventListData.IndexOf(evium)) as SwfInterface.CampaignSelectionMenu.EventCardMovieClip;
                    if (card != null)
                    {
                        UpdateTimerData(card, evium);

                        SetButtonsVisibility(card, evium.EventLocked, evium.EventTimeInfo.EventActive);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself first, then clears the data and detaches the list handlers.
        /// </summary>
        private void OnViewDestroyed(object sender, EventArgs args)
        {
            mView.Pop -= OnViewDestroyed;
            EventListData.Clear();
            DeInitList();

            mEventGameObject?.Destroy();
            mEventGameObject = null;
        }

        protected override void OnFocusOut()
        {
            base.OnFocusOut();

            mEventGameObject?.Destroy();
            mEventGameObject = null;
        }

        /// <summary>
        /// Items that are not event cards are ignored. The card is named after the campaign id.
        /// </summary>
        protected void OnItemData(MovieClip item, int index)
        {
            if (item == null)
                return;

            var card = item as SwfInterface.CampaignSelectionMenu.EventCardMovieClip;
            if (card != null)
            {
                EventCampaignData evium = EventListData[index];
                Campaign data = evium.Campaign;
                bool isLocked = evium.EventLocked;

                card.Name = data.CampaignId;

                SetCampaignData(card, data, index, isLocked, evium.EventTimeInfo.EventActive);
                SetEventData(card, evium);
            }
        }

        /// <summary>
        /// For unlocked events it picks the frame and image alphas, builds the earn text with an
        /// optional inline image, and shows the start or end timer. When a timer is shown the type
        /// banner sits below it; otherwise it sits at 12. Locked events get the locked frame, no
        /// timer and a faded locked image. In every case the banner frame and type text follow the
        /// event type.
        /// </summary>
        private void SetEventData(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, EventCampaignData data)
        {
            SwfInterface.CampaignSelectionMenu.EventInfoMovieClip eventBanner = card.EventBanner;
            string eventTypeString = data.Campaign.EventType.ToString();

            if (!data.EventLocked)
            {
                card.GotoAndStop(data.EventTimeInfo.EventActive ? kActiveFrameLabel : kInactiveFrameLabel);

                card.EarnShardsTF.VAlign = TextFormatVAlign.MIDDLE;
                card.ImageActive.Alpha = 1f;
                card.ImageLocked.Alpha = 0;

                if (!string.IsNullOrEmpty(data.EarnImage))
                {
                    // Inline HTML image at a fixed 75 by 70, placed on the line above EarnText.
                    var image = $"<img style=\"vertical-align:middle;\" src=\"{data.EarnImage}\" width=\"75\", height=\"70\">";

                    card.EarnShardsTF.SetText("{0}\n{1}", image, data.EarnText);
                }
                else
                {
                    card.EarnShardsTF.SetText(data.EarnText);
                }

                // Before the start the countdown is to the start; after it, to the end.
                TimeChecker eventTimer = data.EventTimeInfo.EventStarted ? data.EventTimeInfo.EndTimer : data.EventTimeInfo.StartTimer;

                if (eventTimer != null)
                {
                    eventBanner.TimerFull.Visible = true;
                    SetTimer(data, eventBanner.TimerFull, eventTimer);
                    // Leaves a 4-pixel gap below the timer.
                    eventBanner.EventTypeContainer.Y = eventBanner.TimerFull.Height + 4;
                }
                else
                {
                    eventBanner.TimerFull.Visible = false;
                    eventBanner.EventTypeContainer.Y = 12;
                }

                if (data.EventTimeInfo.EventActive)
                {
                    CloneableList<ItemIdNotificationData> eventNotifications = NotificationManager.Instance?.Get<CloneableList<ItemIdNotificationData>>(NotificationType.EventAvailable);
                    // Shine plays only if an EventAvailable notification's ID matches this event's
                    // EventName.
                    bool eventHasNotification = (eventNotifications != null && eventNotifications.Select(n => n.ID).Contains(data.EventName));

                    if (eventHasNotification)
                    {
                        card.GoBtn.PlayShineAnimation(180, true);
                    }
                }
            }
            else
            {
                card.GotoAndStop(kLockedFrameLabel);
                eventBanner.TimerFull.Visible = false;

                card.ImageActive.Alpha = 0;
                card.ImageLocked.Alpha = 0.7f;
            }

            // The banner frame label is the event type's enum name.
            eventBanner.EventTypeContainer.Banner.GotoAndStop(eventTypeString);

            // The Event component is preferred; the fallback applies only when the campaign's
            // runtime type is exactly Event, so subclasses don't match it.
            var e = data.Campaign.GetComponent<Event>();
            if (e != null)
            {
                eventBanner.EventTypeContainer.EventTypeTF.SetText(e.EventTypeLoc ?? string.Empty);
            }
            else if (data.Campaign.GetType() == typeof(Event))
            {
                eventBanner.EventTypeContainer.EventTypeTF.SetText(data.Campaign.EventTypeLoc ?? string.Empty);
            }
        }

        /// <summary>
        /// Updates only the timer text of unlocked events and leaves visibility alone; a null timer
        /// is ignored by SetTimer.
        /// </summary>
        private void UpdateTimerData(SwfInterface.CampaignSelectionMenu.EventCardMovieClip card, EventCampaignData data)
        {
            SwfInterface.CampaignSelectionMenu.EventInfoMovieClip eventBanner = card.EventBanner;

            if (!data.EventLocked)
            {
                TimeChecker eventTimer = data.EventTimeInfo.EventStarted ? data.EventTimeInfo.EndTimer : data.EventTimeInfo.StartTimer;
                SetTimer(data, eventBanner.TimerFull, eventTimer);
            }
        }

        /// <summary>
        /// Computes the remaining time against server time and picks the title by started state. It
        /// places the value 5 px right of the title text, then resizes the backer only when the
        /// floored width changes. Example: title at X 0 and 100 wide puts the value at 105; value
        /// 60 wide with timer X 10 gives 105 + 60 + 10 + 20 = 195.
        /// </summary>
        private void SetTimer(EventCampaignData campaign, SwfInterface.CampaignSelectionMenu.ThreeUpSaleTimeBacker mc, TimeChecker timer)
        {
            if (campaign == null || mc == null || timer == null)
                return;

            var timeString = timer.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()).ToHumanReadableString(true);
            mc.Timer.TimerTitleTF.SetText(campaign.EventTimeInfo.EventStarted ? Localization.ENTRY.TIMER_ENDS_IN : Localization.ENTRY.TIMER_STARTS_IN, string.Empty);
            mc.Timer.TimerTF.IsLocalized = false;
            mc.Timer.TimerTF.SetText(timeString);
            mc.Timer.TimerTF.X = mc.Timer.TimerTitleTF.X + mc.Timer.TimerTitleTF.TextWidth + 5;

            var backerWidth = GameMath.FloorInt(mc.Timer.TimerTF.X + mc.Timer.TimerTF.TextWidth + mc.Timer.X + 20);
            if (mc.BG.Width != backerWidth)
            {
                mc.BG.ResizeWidth(backerWidth);
            }
        }

        /// <summary>
        /// Data holds the index that SetupButtons stored, so the entry is looked up in
        /// EventListData as it stands now. Preview taps also arrive here and raise the same
        /// selection.
        /// </summary>
        private void OnGoButtonTapped(object sender, EventArgs touchEvent)
        {
            //Play sound
            GameSoundManager.Instance.PlaySound("play_menu_confirm");

            //Handle list stuff
            var button = sender as SwfInterface.SwfButtonSimple;
            LogUtils.Assert(button != null, "Invalid ButtonTap sender.");
            Event campaign = EventListData[(int)button.Data].Campaign;
            TriggerSelectCampaign(campaign, EventListData[(int)button.Data].Replayable);
        }

        #endregion // Handling list events

        #endregion // CampaignSelectionMenuController
        #endregion // Overrdes
    }
}
