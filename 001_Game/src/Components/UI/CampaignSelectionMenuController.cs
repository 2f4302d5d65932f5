/*
 * Shows campaigns as a horizontally scrolling list of cards over a tiled underlay that follows the
 * scroll. OnSetupView anchors the view, rechecks unlock requirements, starts a 500 ms timer and
 * initializes the list. The list fills each card through OnItemData, which sets the locked or
 * inactive frame, the text and the buttons. It also turns cards that have a pending
 * campaign-unlock notification back into locked cards and queues their index. When the timer
 * ticks, queued visible cards play the unlock animation, and frame scripts on that animation fade
 * the images, spawn an effect and settle on the active frame. Tapping Go or Preview raises
 * OnCampaignSelected with the card's campaign, and teardown runs when the view pops.
 */
using System;
using System.Collections.Generic;
using Common;
using Game.Components.Notifications;
using Game.Localization;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.CampaignSelectionMenu;
using SwfInterface;
using UserInterface;
using UserInterface.Controls.CS;
using static UserInterface.UIUtils;
using Form = SwfInterface.CampaignSelectionMenu.SwfCampaignSelectionMenuView;

namespace Game.Components.UI
{
    [AssociatedView(typeof(Form))]
    public class CampaignSelectionMenuController : MenuController
    {
        public event Action<Campaign> OnCampaignSelected;

        /// <summary>
        /// The list is copied so later changes to the caller's list do not shift card indices.
        /// </summary>
        private List<Campaign> mCampaignListData = new List<Campaign>();
        protected Form mView;
        protected Timer mUnlockDelayTimer;
        /// <summary>
        /// This holds list indices, not campaign ids, since every Contains and Remove call is made
        /// with a card index.
        /// </summary>
        protected List<int> mQueuedUnlockedCampaignIDs = new List<int>();

        /// <summary>
        /// These strings must match frame labels on the card timeline, which GotoAndStop,
        /// GotoAndPlay and AddFrameScript jump to.
        /// </summary>
        public const string kInactiveFrameLabel = "Inactive";
        public const string kActiveFrameLabel = "Active";
        public const string kLockedFrameLabel = "Locked";
        public const string kUnlockedFrameLabel = "Unlocked";
        public const string kUnlockedShineFrameLabel = "UnlockedShine";
        public const string kUnlockedEndFrameLabel = "UnlockedEnd";

        /// <summary>
        /// A null argument keeps the current data and only re-sizes the list. Without a view, the
        /// data is stored and applied when the view exists.
        /// </summary>
        public virtual void SetListData( List<Campaign> list = null )
        {
            if( list != null )
            {
                mCampaignListData = new List<Campaign>( list );
            }

            if( mView != null )
            {
                mList.DataLength = mCampaignListData.GetCount();
                ModifyListBounds();
            }
        }

        private void ModifyListBounds()
        {
            // This extra trailing space is used both as list padding and in the underlay width so
            // the background covers the end of the scroll range.
            int endListPadding = 200;

            UnderlayLeftDefault underlayLeft = new UnderlayLeftDefault();
            System.Type tileClass = typeof( UnderlayTileMovieclip );

            mView.UnderlayBG.RemoveAllChildren();
            mView.UnderlayBG.AddChild( underlayLeft );
            mList.ResizeWidth( mView.LayerMgr.LocalViewport.Width );

            mList.ListPadding = new ListPadding( 0f, 0f, endListPadding, 50f + LayoutUtils.GetInsets().Right );
            mList.OnScroll += OnListScroll;

            // Get the width of the first campaign card so we can resize the underlay correctly
            float itemWidth = 0;
            // The first displayed card's width stands in for every card. With no data, itemWidth
            // stays 0 and the underlay just spans the viewport.
            if( mList.DataLength > 0 )
            {
                DisplayObject firstItem = mList.GetDisplayedItems()[ 0 ];
                itemWidth = firstItem.Width;
            }

            // Create tiled underlay
            float underlayWidth = underlayLeft.Width - 1f;

            TileClip underlayRight = new TileClip( tileClass );
            underlayRight.X = underlayWidth;

            // Example: viewport 1280, 5 cards 400 wide with spacing 30 gives max(1280, 2150) =
            // 2150. With an underlayLeft width of 101, adding 100 + 200 gives 2450.
            underlayRight.Width = Math.Max( mView.LayerMgr.LocalViewport.Width, ( mList.DataLength * ( itemWidth + mList.ColumnSpacing ) ) )
                                  + underlayWidth + endListPadding;
            underlayRight.Height = underlayLeft.Height;

            mView.UnderlayBG.AddChild( underlayRight );

            // Now set up the gradient mask
            mView.UnderlayBG.Height = UIRootNode.Instance.ScaledBounds.Height;
            // Copying ScaleY to ScaleX keeps the underlay proportional after its height is forced
            // to the scaled screen height.
            mView.UnderlayBG.ScaleX = mView.UnderlayBG.ScaleY;

            mList.RemoveMask();
            mList.SetGradientOpacity( .5f );
            // The gradient fades over 50 units at each edge. For a list 1000 wide, the stops are
            // 0, 0.05, 0.95 and 1.
            float percentage = 50f / mList.Width;
            mList.AddGradientMask( new float[] { 0f, percentage, 1 - percentage, 1 } );
        }

        public void ScrollToCampaign( string campaignId )
        {
            // FindIndex gives -1 for an unknown id, and that value goes to mList.Value unchanged.
            int index = mCampaignListData.FindIndex( c => c.CampaignId == campaignId );
            mList.Value = index;
        }

        private void OnListScroll( CSScrollEventArgs args )
        {
            float listPosition = mList.List.Position;
            // The underlay tracks the list position but is clamped so it never moves further left
            // than its own width. For example, a width of 2450 and a position of -3000 stays at
            // -2450.
            mView.UnderlayBG.X = Math.Max( listPosition, -mView.UnderlayBG.Width );
        }

        protected override void OnSetupView( IUIView view )
        {
            mView = view as Form;

            // Anchoring to the full local viewport at top-left lays the view out over the whole
            // screen area.
            mView.AnchorBounds = new Rectangle( 0, 0, mView.LayerMgr.LocalViewport.Width, mView.LayerMgr.LocalViewport.Height );
            mView.Anchor( Ixtarex.Engine.UI.Layout.HorizontalAnchor.LEFT, 0f );
            mView.Anchor( Ixtarex.Engine.UI.Layout.VerticalAnchor.TOP, 0 );

            // The spacing is set before InitList because ModifyListBounds uses ColumnSpacing to
            // size the underlay.
            mList.ColumnSpacing = 30;

            mView.Pop += OnViewDestroyed;

            // Unlock requirements are rechecked before any card reads CampaignProgressionData to
            // pick its locked state.
            PlayerProfile.Instance.CampaignProfileData.CheckAllCampaignUnlockRequirements();

            // Set Not Available Content.
            mView.NotAvailable.TitleTF.SetText( ENTRY.TITLE_ACTIVITY_LOCKED );
            mView.NotAvailable.DescriptionTF.SetText( ENTRY.NO_EVENT_MESSAGE );
            mView.NotAvailable.Visible = false;

            // Until this tick, CheckForUnlockNotification only queues unlocks. Once the handler
            // nulls the timer, newly bound cards animate at once.
            mUnlockDelayTimer = new Timer( 500 );
            mUnlockDelayTimer.Tick += TriggerUnlockAnimationForAllVisibleQueued;
            mUnlockDelayTimer.Start();

            InitList();
        }

        private void OnViewDestroyed( object sender, EventArgs args )
        {
            mUnlockDelayTimer?.Stop();
            mUnlockDelayTimer = null;
            mView.Pop -= OnViewDestroyed;
            mCampaignListData.Clear();
            DeInitList();
        }

        /// <summary>
        /// This returns null when the view or its campaign list is missing, yet most callers
        /// dereference it directly.
        /// </summary>
        protected SwfInterface.CampaignSelectionMenu.CampaignSelectionList mList { get => mView?.Campaigns?.List; }

        public bool IsStageAvailable { get => mView?.Stage != null; }

        private void InitList()
        {
            mList.OnItemSet += OnItemData;
            HorizontalLayout layout = new HorizontalLayout();
            mList.Init( typeof( CampaignCardMovieClip ), layout, true );

            ModifyListBounds();

            // The list sits below the freemium bar height plus 30, then is centred in the
            // remaining height. For example, a bar of 80, a screen of 720 and a list of 400 gives
            // 80 + 30 + 160 = 270.
            mList.List.Y = ( FreemiumBarController.Instance?.ViewButtonDimensions.Height ?? 0 ) + 30 
                           + ( UIRootNode.Instance.ScaledBounds.Height - mList.Height ) / 2f;
        }

        protected void DeInitList()
        {
            mList.OnItemSet -= OnItemData;
            mList.OnScroll -= OnListScroll;
        }

        private void SetupButtons( CampaignCardMovieClip card, int index, bool isLocked, bool isActive )
        {
            SetButtonText( card, isLocked, isActive );
            SetButtonsVisibility( card, isLocked, isActive );

            // The card index stored in Data is how OnGoButtonTapped finds the campaign. Preview
            // shares that handler, so it selects the campaign too.
            card.PreviewBtn.Data = index;
            // Cards are rebound as the list reuses them, so each handler is removed before it is
            // added to avoid double-firing.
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

            // A reused card could still show the info overlay state, so the info buttons are reset
            // to the closed state.
            card.InfoBtnOn.Visible = false;
            card.InfoBtnOff.Visible = true;
            card.EarnShardsTF.Visible = true;
        }
        protected virtual void SetButtonText( CampaignCardMovieClip card, bool isLocked, bool isActive )
        {
            card.GoBtn.TitleTF.Text = ENTRY.BUTTON_GO;
            card.PreviewBtn.TitleTF.Text = ENTRY.BUTTON_PREVIEW;
        }

        protected virtual void SetButtonsVisibility( CampaignCardMovieClip card, bool isLocked, bool isActive )
        {
            // Go shows only for unlocked, active cards and Preview only for unlocked, inactive
            // ones, so a locked card shows neither.
            card.GoBtn.Visible = !isLocked && isActive;
            card.PreviewBtn.Visible = !isLocked && !isActive;
        }

        protected virtual void OnItemData( MovieClip item, int index )
        {
            if( item == null )
                return;

            CampaignCardMovieClip campaignCard = item as CampaignCardMovieClip;
            if( campaignCard != null )
            {
                Campaign data = mCampaignListData[ index ];
                // A campaign counts as locked when the profile has no progression entry for its
                // id.
                bool isLocked = !PlayerProfile.Instance.CampaignProgressionData.ContainsKey( data.CampaignId );
                campaignCard.GotoAndStop( isLocked ? kLockedFrameLabel : kInactiveFrameLabel );
                campaignCard.Name = data.CampaignId;

                SetCampaignData( campaignCard, data, index, isLocked );

                // These alphas set the start of the crossfade that TriggerButtonShine tweens
                // during an unlock.
                campaignCard.ImageActive.Alpha = isLocked ? 0 : 1;
                campaignCard.ImageLocked.Alpha = isLocked ? .7f : 0;
                CheckForUnlockNotification( campaignCard, data, index );
            }
        }

        protected void SetCampaignData( CampaignCardMovieClip card, Campaign data, int index, bool isLocked, bool isActive = true )
        {
            card.TitleTF.Text = data.CampaignNameLocKey;
            // The question mark shows when swapping in the menu image reports failure.
            card.Question.Visible = !card.ImageActive.SwapImage( data.MenuImage, UIUtils.MovieClipScaleMode.ConstrainAll );
            card.ImageLocked.SwapImage( data.MenuImage, UIUtils.MovieClipScaleMode.ConstrainAll );
            card.Info.InfoTF.Text = data.DescriptionLoc;
            card.Info.Visible = false;

            SetCampaignLockText( card, data, isLocked );

            SetupButtons( card, index, isLocked, isActive );
        }

        protected virtual void SetCampaignLockText( CampaignCardMovieClip card, Campaign data, bool isLocked )
        {
            card.RequirementsTitleTF.Text = isLocked ? ENTRY.HOW_TO_UNLOCK : string.Empty;
            card.RequirementsTF.Text = isLocked ? data.GetLocks()?.GetAllLocksDescription() : string.Empty;
        }

        private void OnInfoButtonTapped( object sender, EventArgs touchEvent )
        {
            GameSoundManager.Instance.PlaySound( "play_menu_campaign_info" );

            // Get Controls.
            SwfButtonSimple btn = ( SwfButtonSimple )sender;
            // The card is taken from the button's Parent, so both info buttons must be direct
            // children of the card.
            CampaignCardMovieClip card = ( CampaignCardMovieClip )btn.Parent;
            LogUtils.Assert( btn != null && card != null, "Invalid ButtonTap sender." );

            // Show info.
            InfoMovieClip infoOverlay = card.GetChildByName<InfoMovieClip>( "Info" );
            LogUtils.Assert( infoOverlay != null, "Can't find campaign card info overlay." );

            // The overlay's current visibility is inverted, so each tap toggles it.
            bool showInfo = !infoOverlay.Visible;
            OnChangeInfoState( infoOverlay, card, showInfo );
        }

        protected virtual void OnChangeInfoState( InfoMovieClip infoOverlay, CampaignCardMovieClip card, bool showingInfo )
        {
            infoOverlay.Visible = showingInfo;
            card.InfoBtnOn.Visible = showingInfo;
            card.InfoBtnOff.Visible = !showingInfo;
            card.EarnShardsTF.Visible = !showingInfo;
        }

        protected virtual void OnGoButtonTapped( object sender, EventArgs touchEvent )
        {
            GameSoundManager.Instance.PlaySound( "play_menu_confirm" );

            SwfButtonSimple btn = ( SwfButtonSimple )sender;
            LogUtils.Assert( btn != null, "Invalid ButtonTap sender." );
            Campaign campaignData = mCampaignListData[ ( int )btn.Data ];
            TriggerSelectCampaign( campaignData );
        }

        protected void TriggerSelectCampaign( Campaign campaign )
        {
            OnCampaignSelected?.Invoke( campaign );
        }

        #region Unlock Animation

        private void CheckForUnlockNotification(CampaignCardMovieClip card, Campaign data, int index)
        {
            if( !( MenuManager.TopMenu is CampaignSelectionMenuController ) ) return;

            // A missing notification entry is treated as an empty list.
            var campaignUnlockNotifications = NotificationManager.Instance.Get<CloneableList<ItemIdNotificationData>>( NotificationType.CampaignUnlock )
                                              ?? new CloneableList<ItemIdNotificationData>();

            bool hasNotification = campaignUnlockNotifications.Exists( n => n.ID == data.CampaignId );

            if( hasNotification )
            {
                // Change the card into a locked card so we can animate the new card in.
                card.GotoAndStop( kLockedFrameLabel );
                SetCampaignLockText( card, data, true );
                SetupButtons( card, index, true, true );

                // The same index is not queued twice if the list binds the card again.
                if( !mQueuedUnlockedCampaignIDs.Contains( index ) )
                    mQueuedUnlockedCampaignIDs.Add( index );

                // If we see a campaign to unlock as we are initializing, schedule for the first one to unlock after the list is visible
                // (or right now if the timer has already completed)
                if( mUnlockDelayTimer == null )
                    TriggerUnlockAnimation( card, data.CampaignId, index );

            }
        }

        private void TriggerUnlockAnimationForAllVisibleQueued( object t, EventArgs e )
        {
            mUnlockDelayTimer?.Stop();
            mUnlockDelayTimer = null;

            // Only cards displayed at the tick are animated. Off-screen queued indices stay queued
            // until OnItemData binds their card again after the delay.
            DisplayObject[] displayItems = mList.GetDisplayedItems();
            foreach( DisplayObject item in displayItems )
            {
                var itemIndex = mList.GetItemIndex( item );
                if( mQueuedUnlockedCampaignIDs.Contains( itemIndex ) )
                {
                    CampaignCardMovieClip card = item as CampaignCardMovieClip;
                    // The count check guards against an index past the data when the list changed
                    // after queuing.
                    if( card != null && mCampaignListData.Count > itemIndex )
                    {
                        TriggerUnlockAnimation( card, mCampaignListData[ itemIndex ].CampaignId, itemIndex );
                    }
                }
            }
        }

        private void TriggerUnlockAnimation( CampaignCardMovieClip card, string notificationID, int index )
        {
            // Can not play this animation if we are away from the menu, we can check this as the callbacks don't have any cancel
            if( !( MenuManager.TopMenu is CampaignSelectionMenuController ) ) return;

            // The frame scripts fire when playback reaches the shine and end labels, which chains
            // the rest of the unlock sequence.
            card.AddFrameScript( kUnlockedShineFrameLabel, TriggerButtonShine );
            card.AddFrameScript( kUnlockedEndFrameLabel, SetToActiveFrame );

            card.GotoAndPlay( kUnlockedFrameLabel );
            card.GoBtn.Visible = true;

            // This removes the index value from the queue, not the element at that position.
            mQueuedUnlockedCampaignIDs.Remove( index );

            var campaignUnlockNotifications = NotificationManager.Instance.Get<CloneableList<ItemIdNotificationData>>( NotificationType.CampaignUnlock )
                                              ?? new CloneableList<ItemIdNotificationData>();

            var notificationCampaignToDestroy = campaignUnlockNotifications.Find( n => n.ID == notificationID );
            campaignUnlockNotifications.Remove( notificationCampaignToDestroy );

            // The reduced list is written back so the same unlock does not replay the next time
            // the card is bound.
            NotificationManager.Instance.Set<CloneableList<ItemIdNotificationData>>( NotificationType.CampaignUnlock, campaignUnlockNotifications );
        }

        private void TriggerButtonShine( MovieClip mc )
        {
            CampaignCardMovieClip card = mc as CampaignCardMovieClip;

            // Play Shine.
            card.GoBtn.PlayShineAnimation();

            //Play Unlock Graphic Update.
            TweenLite.To( card.ImageLocked, 20, new TweenLiteArgs { Alpha = 0 } );
            TweenLite.To( card.ImageActive, 20, new TweenLiteArgs { Alpha = 1 } );
            SetupUnlockBdae( card );
        }

        private void SetupUnlockBdae( CampaignCardMovieClip card )
        {
            CSBdaeDisplay bdae = new CSBdaeDisplay( "Templates/VFX/ui/vfx_icon_lvl_up.tx" );
            // The effect is centred a third of the way into the Go button. That point is converted
            // to global space and then divided by the view's absolute scale to place it in the
            // Campaigns container.
            Vector2 centerPoint = card.GoBtn.LocalToGlobal(
                new Vector2( card.GoBtn.Width / 3f, card.GoBtn.Height / 3f ) );
            
            bdae.UniformScale = 200f;
            bdae.Loop = false;

            bdae.X = ( centerPoint.X / mView.AbsoluteScale.X );
            bdae.Y = ( centerPoint.Y / mView.AbsoluteScale.Y );
            mView.Campaigns.AddChild( bdae );
            bdae.Start();
        }

        private void SetToActiveFrame( MovieClip mc )
        {
            CampaignCardMovieClip card = mc as CampaignCardMovieClip;
            // Stopping on the active frame ends the unlock animation, and the Go button is
            // restored to full opacity.
            card.GotoAndStop( kActiveFrameLabel );
            card.GoBtn.Alpha = 1;
        }

        #endregion
    }
}
