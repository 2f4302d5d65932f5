/*
 * Runs a gacha reward reveal. The controller copies a list of rewards, sets up gesture input, a
 * skip button and one progress pip per reward, and on each tap moves through the rewards one at a
 * time. Each reward is shown by a nested sequence object chosen by its inventory category:
 * currency, minifig or set shard, or gear. A sequence is started when its reward becomes current
 * and ended when the next one replaces it or the recap opens. Taps first go to the current
 * sequence's Skip, and the controller only moves on when that returns true. After the last reward,
 * or on the skip button or back key, a recap popup lists the rewards; closing it grants pending
 * rewards and pops the gacha game state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SwfInterface;
using SwfInterface.Gacha;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Input;
using Ixtarex.Util;
using UserInterface;
using UserInterface.Controls.CS;
using static UserInterface.UIUtils;
using Common;
using Game.Utils;

namespace Game.Components.UI
{
    [AssociatedView(typeof(GachaSequenceMenuView))]
    public class GachaSequenceController : MenuController
    {
        /// <summary>
        /// Set to true by ShowRecap once the recap popup has been queued; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool mBackState = false;
        /// <summary>
        /// Scene object whose named child nodes (CoinNode, MinifigNode, SetNode) receive 3D
        /// content; DisplayReward hands it to each sequence at creation, so the value it holds at
        /// that moment is the one that sequence uses.
        /// </summary>
        public GameObject RoomContents;

        /// <summary>
        /// Horizontal gap added to each pip's width when SetupProgressPips lays out the pips.
        /// </summary>
        const int kPipSpacing = 5;
        /// <summary>
        /// Text colours used for the shard progress bar label, chosen by whether the requirement
        /// has been reached.
        /// </summary>
        private const uint kColorGreen = 0xD0FD1E;
        private const uint kColorBlue = 0x4E8BC5;
        private const uint kColorLightPurple = 0xB996CD;
        private const uint kColorProgressComplete = 0x14002D;

        protected GachaSequenceMenuView mView;
        /// <summary>
        /// Controller's own copy of the constructor's list, so later changes to the caller's list
        /// do not affect the reveal; CurrentReward indexes into it.
        /// </summary>
        private List<global::GachaReward> mRewards;

        /// <summary>
        /// Raised for every swipe the gesture detector reports; the controller does nothing else
        /// with swipes itself.
        /// </summary>
        public event Action<GestureEventArgs> OnSwipe;
        public GachaSequenceController( List<global::GachaReward> rewards )
        {
            mRewards = new List<global::GachaReward>( );
            mRewards.AddRange( rewards );
        }

        /// <summary>
        /// Wires gestures, full-screen layout, the skip button and the recap popup, builds the pips
        /// when there are several rewards, and finally hides pips and skip button.
        /// </summary>
        protected override void OnSetupView( IUIView view )
        {
            mView = view as GachaSequenceMenuView;

            // Cleared during setup; StartRewardSequence turns it back on once rewards start being
            // shown.
            GameStateManager.Instance.mShouldShowCannotGoBack = false;
            // The detector is built only on the first setup; OnViewDestroyed kills it and nulls
            // the field, so a later setup would build a fresh one.
            if( gestures == null )
            {
                gestures = new GestureDetector( mView.GestureContainer );

                // Any swipe of at least 20 units that completes within 1000 time units counts, in
                // any direction and with no upper bound on distance.
                gestures.GestureConfiguration.Swipe = new SwipeConfiguration( )
                {
                    DisplacementMin = 20.0f,
                    DisplacementMax = float.MaxValue,
                    DurationMin = 0.0f,
                    DurationMax = 1000.0f,
                    AngleRange = 360.0f
                };
                gestures.Swipe += Gestures_Swipe;
                // Touch events are not stopped here, so they continue on to other display objects
                // as well.
                gestures.StopTouchEventsPropagation = false;
            }

            Vector2 screenSize = GameApplication.Instance.World.GetScreenSize( );
            // Anchor bounds cover the whole screen so the stretch anchors below fill it.
            mView.AnchorBounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle( 0.0f, 0.0f, screenSize.X, screenSize.Y );

            // Anchor everything for mobile use
            mView.Anchor( Ixtarex.Engine.UI.Layout.HorizontalAnchor.STRETCH, 0 );
            LayoutUtils.LegoAnchor( mView.GestureContainer, Ixtarex.Engine.UI.Layout.HorizontalAnchor.STRETCH );
            LayoutUtils.LegoAnchor( mView.GestureContainer, Ixtarex.Engine.UI.Layout.VerticalAnchor.STRETCH );

            // Pop is treated as the view's teardown, where the gesture detector is released.
            mView.Pop += OnViewDestroyed;

            // RewardsPopup
            mRewardsPopup.OnExitRequested += MRewardsPopup_OnExitRequested;

            //SkipButton
            mView.SkipContainer.SkipBtn.ButtonTap += SkipBtn_ButtonTap;
            // Pins the skip button to the bottom-right corner with fixed offsets.
            LayoutUtils.LegoAnchor( mView.SkipContainer, Ixtarex.Engine.UI.Layout.HorizontalAnchor.RIGHT, -100.0f );
            LayoutUtils.LegoAnchor( mView.SkipContainer, Ixtarex.Engine.UI.Layout.VerticalAnchor.BOTTOM, 20.0f );

            // Pips and the skip button are only used with several rewards; a single reward gets
            // neither, and SetVisibility skips them in that case too.
            if( mRewards.Count > 1 )
            {
                SetupProgressPips( );
            }
            else
            {
                mView.SkipContainer.SkipBG.Visible = mView.SkipContainer.SkipBtn.Visible = false;
            }
            // Pips and skip button stay hidden until SetVisibility(true) is called.
            SetVisibility( false );
        }

        /// <summary>
        /// Adds the looping tutorial animation to the OverHud layer once; further calls do nothing
        /// while it exists.
        /// </summary>
        public void SwipeReady( )
        {
            // set up the tutorial flourish
            if( tutorialWidget == null )
            {
                tutorialWidget = new TutorialWidget( );
                // When the clip reaches its End label it jumps back to Loop, so it repeats until
                // RemoveTutorialModule takes it off.
                tutorialWidget.AddFrameScript( "End", ( MovieClip clip ) => {
                    clip.GotoAndPlay( "Loop" );
                } );

                // Mouse input is disabled so the overlay does not take taps meant for the gestures
                // beneath it.
                tutorialWidget.MouseEnabled = tutorialWidget.MouseChildren = false;
                LayoutUtils.LegoAnchor( tutorialWidget, Ixtarex.Engine.UI.Layout.HorizontalAnchor.CENTER );
                LayoutUtils.LegoAnchor( tutorialWidget, Ixtarex.Engine.UI.Layout.VerticalAnchor.CENTER );

                UIRootNode.Instance.AddToLayer( UILayer.OverHud, tutorialWidget );
                tutorialWidget.Play( );
            }
        }

        /// <summary>
        /// Removes the overlay and clears the field so SwipeReady could add it again; it does
        /// nothing once mView is null.
        /// </summary>
        public void RemoveTutorialModule( )
        {
            // make sure that the gesture controller exists and the menuview isn't destroying itself
            if( mView != null && tutorialWidget != null )
            {
                UIRootNode.Instance.RemoveFromLayer( UILayer.OverHud, tutorialWidget );
                tutorialWidget = null;
            }
        }
        #region Events


        /// <summary>
        /// Runs when the recap popup asks to close: pending profile rewards are granted first, then
        /// the popup and the GSGachaSequence state are each popped only if they are topmost.
        /// </summary>
        private void MRewardsPopup_OnExitRequested( )
        {
            // Grant rewards
            PlayerProfile.Instance.ProfileFieldsData.GivePendingRewards( );
            // Close this as anothe wndow should have been queued by the backend system
            mRewardsPopup.PopIfTopmost( true );
            // Get the Queue GAChaUnlock fing
            GameStateManager.Instance.PopIfTopmost<GSGachaSequence>( );
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Lays out one pip per reward, centred horizontally at Y 15. Example: a pip width of 30
        /// gives a step of 35; with four rewards the offset is 70, and an 800-wide viewport gives
        /// centre 400, so the pips land at X 330, 365, 400 and 435.
        /// </summary>
        private void SetupProgressPips( )
        {
            // Cleared first so the list holds only the pips of this layout.
            mProgressPips.Clear( );
            // set up for the first progress pip to calculate sizing and progress.
            ProgressPip firstPip = new ProgressPip( );
            // The first pip is created ahead of the loop because its width sets the step for every
            // pip.
            double pipWidth = firstPip.Width + kPipSpacing;
            double offset = pipWidth * mRewards.Count / 2;
            double center = mView.LocalViewport.Width / 2;
            double startX = center - offset;

            firstPip.X = ( float )startX;
            firstPip.Y = 15;
            mProgressPips.Add( firstPip );
            // Starts as selected because the first reward is the first one shown.
            firstPip.GotoAndStop( "selected" );
            mView.AddChild( firstPip );



            // Starts from 1, the count after the first pip, and adds unseen pips until there is
            // one per reward.
            for( int i = mProgressPips.Count; i < mRewards.Count; ++i )
            {
                ProgressPip progressPip = new ProgressPip( );

                progressPip.X = ( float )startX + ( float )( pipWidth * i );
                progressPip.Y = 15;
                progressPip.GotoAndStop( "unseen" );

                mView.AddChild( progressPip );
                mProgressPips.Add( progressPip );
            }
        }

        /// <summary>
        /// Starts the reveal: from here on taps advance the sequence, and the first reward is shown
        /// at once.
        /// </summary>
        public void StartRewardSequence( )
        {
            // Does nothing once the view is disposed, so no tap handler is attached to a disposed
            // view.
            if( mView.IsDisposed ) return;
            // hook up for tracking player input
            gestures.Tap += Gestures_Tap;

            DisplayNextReward( );
            GameStateManager.Instance.mShouldShowCannotGoBack = true;
        }

        #region Input
        void Gestures_Tap( object sender, GestureEventArgs e )
        {
            if( mView.IsDisposed ) return;

            // Skip returning false means the sequence used the tap itself, such as jumping ahead
            // in its animation. With no current sequence the null-coalescing falls through to
            // true, and the next reward is shown.
            if( CurrentItemSequence?.Skip( ) ?? true )
            {
                DisplayNextReward( );
            }
        }

        /// <summary>
        /// The back key goes straight to the recap, the same as the skip button.
        /// </summary>
        public void OnBackKeyPressed( )
        {
            ShowRecap( );
        }

        private void SkipBtn_ButtonTap( object sender, EventArgs e )
        {
            ShowRecap( );
            // Records the skip interaction for tracking after the recap has been queued.
            TrackingEventHelper.CreateGachaInteractionEvent( TRACKING_GACHA_INTERACTION.TRACKING_GACHA_INTERACTION_SKIP );
        }
        #endregion
        /// <summary>
        /// Ends the reveal: stops tap handling, ends any running sequence, hides pips and skip, and
        /// queues the recap. It is reached from the tap after the last reward, the skip button or
        /// the back key.
        /// </summary>
        private void ShowRecap( )
        {
            // cleanup the current item sequence if it is running
            gestures.Tap -= Gestures_Tap;
            CurrentItemSequence?.End( );
            SetVisibility( false );
            
            // display after actions and tutorial checks
            mRewardsPopup.ClearRewards( );
            // Each reward with a positive quantity gets a line in the recap; zero or negative
            // quantities are left out.
            foreach( GachaReward reward in mRewards )
            {
                if( reward.Quantity > 0 )
                {
                    mRewardsPopup.AddRewardToList( reward.Id, reward.Quantity );
                }
            }
            // Queued rather than pushed on top, with the pop-in animation turned off.
            mRewardsPopup.PushQueued( new PopupPushParams( false ) { AnimatePopUp = false } );
            mBackState = true;
            // Lets any tutorial tied to the gacha end screen start now that the recap is queued.
            TutorialManager.Instance.CheckAndStartTutorials( RequiredScreen.GachaEnd, null );
        }

        /// <summary>
        /// Advances by one reward. With three rewards, the calls made at CurrentReward 0, 1 and 2
        /// show rewards 0 to 2; the fourth call, at 3, shows the recap. The counter is incremented
        /// in both cases, so it reaches 4.
        /// </summary>
        private void DisplayNextReward( )
        {
            // Display Recap if there is no next Reward
            if( CurrentReward >= mRewards.Count )
            {
                ShowRecap( );
            }
            else
            {
                // update pip UI and move onto next reward item
                UpdatePips( );
                // UpdatePips runs first so the pip for the reward about to be shown is already
                // marked selected.
                DisplayReward( mRewards[ CurrentReward ] );
            }
            // increment the reward index counter
            ++CurrentReward;
        }

        /// <summary>
        /// Shows or hides pips and skip button together; with one reward or none it does nothing,
        /// which matches OnSetupView creating no pips in that case.
        /// </summary>
        public void SetVisibility( bool visible )
        {
            if( mRewards.Count > 1 )
            {
                foreach( ProgressPip pip in mProgressPips )
                {
                    pip.Visible = visible;
                }
                mView.SkipContainer.SkipBG.Visible = mView.SkipContainer.SkipBtn.Visible = visible;
            }
        }

        /// <summary>
        /// Ends the previous sequence before creating the next, so only one sequence's content is
        /// on the view at a time.
        /// </summary>
        void DisplayReward( GachaReward reward )
        {
            // cleanup the current sequence if it's still running
            CurrentItemSequence?.End( );
            CurrentItemSequence = null;

            // The reward's category picks the sequence. Any category not listed below leaves
            // CurrentItemSequence null, so nothing is displayed and the next tap moves on.
            InventoryItemType itemType = GameDatabase.Instance.TryGetCategoryType( reward.Id );

            // determine the sequence to play based on the reward type
            switch( itemType )
            {
                case InventoryItemType.Currency:
                    CurrentItemSequence = new CurrencySequence( mView, RoomContents, reward );
                    break;
                // Both shard kinds share ShardSequence, which branches on itemType internally.
                case InventoryItemType.MinifigShard:
                case InventoryItemType.SetShard:
                    CurrentItemSequence = new ShardSequence( mView, RoomContents, reward, itemType );
                    break;
                case InventoryItemType.Gear:
                    CurrentItemSequence = new GearSequence( mView, RoomContents, reward );
                    break;
            }

            CurrentItemSequence?.Start( );
        }

        /// <summary>
        /// Marks pips relative to CurrentReward. Example: CurrentReward 2 with four pips gives
        /// seen, seen, selected, unseen.
        /// </summary>
        private void UpdatePips( )
        {
            // show current pip as filling, previous ones as full, and later ones as empty
            for( int i = 0; i < mProgressPips.Count; ++i )
            {
                if( i == CurrentReward )
                {
                    mProgressPips[ i ].GotoAndStop( "selected" );
                    continue;
                }
                if( i < CurrentReward )
                {
                    mProgressPips[ i ].GotoAndStop( "seen" );
                    continue;
                }
                mProgressPips[ i ].GotoAndStop( "unseen" );
            }
        }

        /// <summary>
        /// Pop handler: kills and drops the gesture detector and unsubscribes itself from Pop.
        /// </summary>
        private void OnViewDestroyed( object sender, EventArgs args )
        {
            gestures?.Kill( );
            gestures = null;
            mView.Pop -= OnViewDestroyed;
        }

        #region Gestures
        /// <summary>
        /// Forwards swipes to OnSwipe subscribers unchanged.
        /// </summary>
        private void Gestures_Swipe( object sender, GestureEventArgs e )
        {
            OnSwipe?.Invoke( e );
        }
        #endregion
        #endregion
        #region Private Members
        /// <summary>
        /// Recap popup, created with the controller: OnSetupView subscribes to its exit request,
        /// and ShowRecap fills and queues it.
        /// </summary>
        private APRewardsPopupController mRewardsPopup = new APRewardsPopupController( );
        List<ProgressPip> mProgressPips = new List<ProgressPip>( );
        /// <summary>
        /// Index of the next reward to display; DisplayNextReward increments it on every call, so
        /// it can run one past the last index.
        /// </summary>
        int CurrentReward = 0;
        GestureDetector gestures = null;
        /// <summary>
        /// Sequence showing the current reward; null before the first reward and for categories
        /// without a sequence.
        /// </summary>
        SequenceBase CurrentItemSequence = null;
        TutorialWidget tutorialWidget = null;
        #endregion

        /// <summary>
        /// Base for per-reward presentations: Start puts content on the view, End removes it, and
        /// Skip reports whether a tap may advance. The defaults do nothing and always allow
        /// advancing.
        /// </summary>
        class SequenceBase
        {
            protected GameObject Room;
            protected GachaSequenceMenuView View;
            protected GachaReward Reward;
            public SequenceBase( GachaSequenceMenuView view, GameObject RoomContents, GachaReward reward )
            {
                Room = RoomContents;
                View = view;
                Reward = reward;
            }
            public virtual void Start()
            {

            }
            public virtual void End()
            {

            }
            /// <summary>
            /// Returning true lets the controller move on; overrides return false when they consume
            /// the tap.
            /// </summary>
            public virtual bool Skip()
            {
                return true;
            }
        }

        /// <summary>
        /// Shows a currency reward as a centred item module, plus a coin pile under CoinNode sized
        /// by the quantity.
        /// </summary>
        class CurrencySequence : SequenceBase
        {
            ItemModuleHelper Module;
            CurrencyItem currencyItem;
            GameObject currencyPile;
            public CurrencySequence( GachaSequenceMenuView view, GameObject RoomContents, GachaReward reward )
                : base( view, RoomContents, reward )
            {
                currencyItem = GameDatabase.Instance.TryGetCurrencyItem( reward.Id );
            }

            /// <summary>
            /// Any store id other than SoftCurrency creates nothing, so Module stays null, Skip
            /// allows advancing and End has nothing to remove.
            /// </summary>
            public override void Start()
            {
                // Currency is the only item that does not have a real store id,
                // use this to determine if it is a currency and thus play specific fx
                if (currencyItem.StoreId == "SoftCurrency")
                {
                    // normal sequence
                    Module = new ItemModuleHelper( new ItemModule( ), Reward.Id, Reward.Quantity, false
                        , currencyItem.GetFullImagePath( )
                        , "", currencyItem.BackerImagePath, "", false );

                    // Centres the module: for example, a 200-wide module in an 800-wide viewport
                    // is placed at X 300.
                    Module.X = View.LocalViewport.Width / 2 - Module.Width / 2;
                    Module.Y = View.LocalViewport.Height / 2 - Module.Height / 2;

                    View.AddChild( Module.Module );

                    // Tapping the module opens that item's description popup.
                    Module.OnModuleTapped += Module_OnModuleTapped;

                    GameObject coinNode = Room.GetChildByName( "CoinNode" );
                    int val = Reward.Quantity;
                    // Pile size by quantity: up to 100 small, 400 and above large, and 101 to 399
                    // medium; for example, 250 gives the medium pile.
                    if (val <= 100)
                     {
                         currencyPile = TemplateUtils.CreateObject( coinNode, "Templates/Gacha/SmallCoinPile.tx" );
                     }
                     else if (val >= 400)
                     {
                         currencyPile = TemplateUtils.CreateObject( coinNode, "Templates/Gacha/LargeCoinPile.tx" );
                     }
                     else
                     {
                         currencyPile = TemplateUtils.CreateObject( coinNode, "Templates/Gacha/MediumCoinPile.tx" );
                     }
                    Module.Play( );
                }
            }

            private void Module_OnModuleTapped( string id )
            {
                // Pushes a description popup for the tapped item id on top of the current screen.
                ItemDescriptionPopupController desc = new ItemDescriptionPopupController( id );
                desc.PushOnTop();
            }

            public override bool Skip()
            {
                // Advances when there is no module or when SkipToVFX returns false; when it
                // returns true, the tap was spent on the module itself.
                return Module == null || !Module.SkipToVFX();
            }

            /// <summary>
            /// Takes the module off the view before destroying it, then destroys the coin pile
            /// created in the room.
            /// </summary>
            public override void End()
            {
                // remove the module
                if( Module != null )
                {
                    View.RemoveChild( Module.Module );
                }
                Module?.Destroy( );
                currencyPile?.Destroy( );

            }
        }

        /// <summary>
        /// Shows a gear reward as a centred item module with rarity and tier art, flagged when the
        /// item appears in the player's material-needed notifications.
        /// </summary>
        class GearSequence : SequenceBase
        {
            ItemModuleHelper Module;
            GearItem gearItem;
            public GearSequence( GachaSequenceMenuView view, GameObject RoomContents, GachaReward reward )
                : base( view, RoomContents, reward )
            {
                gearItem = GameDatabase.Instance.TryGetGearItem( reward.Id );
            }

            public override void Start()
            {
                NotificationManager nm = NotificationManager.Instance;
                bool hasMaterialNeededNotification = false;
                // Without a NotificationManager the flag stays false; otherwise it is true when
                // any MaterialNeeded notification carries this reward's id.
                if (NotificationManager.Instance != null)
                hasMaterialNeededNotification = nm.Get<CloneableList<Game.Components.Notifications.ItemIdNotificationData>>(NotificationType.MaterialNeeded).Select( n => n.ID ).Contains( Reward.Id );
                Module = new ItemModuleHelper( new ItemModule( ), Reward.Id, Reward.Quantity, false
                , gearItem.GetFullImagePath( )
                , gearItem.RarityString, gearItem.BackerImagePath, gearItem.TierImagePath, hasMaterialNeededNotification );

                // Same centring as the currency module.
                Module.X = View.LocalViewport.Width / 2 - Module.Width / 2;
                Module.Y = View.LocalViewport.Height / 2 - Module.Height / 2;

                View.AddChild( Module.Module );

                Module.OnModuleTapped += Module_OnModuleTapped;

                Module.Play( );
            }

            private void Module_OnModuleTapped( string id )
            {
                ItemDescriptionPopupController desc = new ItemDescriptionPopupController( id );
                desc.PushOnTop();
            }

            /// <summary>
            /// Removes and destroys the module created in Start.
            /// </summary>
            public override void End()
            {
                // cleanup module
                View.RemoveChild( Module.Module );
                Module?.Destroy( );
            }

            public override bool Skip()
            {
                // Advances only when SkipToVFX returns false, as in CurrencySequence.
                return !Module.SkipToVFX();
            }
        }

        /// <summary>
        /// Plays the shard reveal timeline for minifig and set shards: frame scripts spawn effects
        /// and the 3D model, then animate a progress bar toward the item's shard requirement. Skip
        /// jumps to the progress bar stage first, and only a later tap lets the controller move on.
        /// </summary>
        class ShardSequence : SequenceBase
        {
            /// <summary>
            /// Frame label where the progress bar stage begins; both the frame script and Skip use
            /// it.
            /// </summary>
            private const string kProgressBarFrameLabel = "ProgressStart";
            /// <summary>
            /// Pending async minifig load, cancelled when a new load starts or the sequence ends.
            /// </summary>
            AsyncGameObjectLoader mMinifigLoader;
            /// <summary>
            /// Effects added directly to View, kept here so CleanUpVFX can remove them.
            /// </summary>
            List<CSBdaeDisplay> VFXList;
            MinifigItem CurrentMinifigItem;
            SetItem CurrentSetItem;
            ShardSequenceContainer ShardMC;
            InventoryItemType ItemType;
            LegendaryShards ShardFX;
            string ItemNameLoc;
            string DescriptionLoc;
            public ShardSequence( GachaSequenceMenuView view, GameObject RoomContents, GachaReward reward, InventoryItemType itemType )
                : base( view, RoomContents, reward )
            {
                ItemType = itemType;
                VFXList = new List<CSBdaeDisplay>( );
                // Only one of CurrentMinifigItem and CurrentSetItem is set, chosen by itemType;
                // later code checks which one is non-null to choose colours, requirement and
                // model.
                switch( ItemType )
                {
                    case InventoryItemType.MinifigShard:
                        CurrentMinifigItem = GameDatabase.Instance.TryGetMinifigItem( Reward.Id );
                        ItemNameLoc = CurrentMinifigItem.MinifigNameLoc;
                        DescriptionLoc = CurrentMinifigItem.LocDescription;
                        break;
                    case InventoryItemType.SetShard:
                        CurrentSetItem = GameDatabase.Instance.TryGetSetItem( Reward.Id );
                        ItemNameLoc = CurrentSetItem.SetNameLoc;
                        DescriptionLoc = CurrentSetItem.SetDescLoc;
                        break;
                }
            }

            public override void Start()
            {
                ShardMC = new ShardSequenceContainer( );
                // Shard reveal
                ShardMC.X = 0;
                // Centres the clip only when it is narrower than the viewport: a viewport of 1000
                // and a clip of 800 give X 100, while a wider clip stays at X 0.
                float xPos = View.LocalViewport.Width - ShardMC.Width;
                if (xPos > 0)
                {
                    ShardMC.X = xPos / 2;
                }
                ShardMC.Y = 0;
                // Mouse input is disabled so taps go to the gesture detector rather than the clip.
                ShardMC.MouseEnabled = ShardMC.MouseChildren = false;
                ShardMC.ProgressPanelBackground.Border = new SwfNineSlice.BorderParams( 0.4f, 0.4f, 0.75f, 0.2f );

                View.AddChild( ShardMC );
                // Plays once without looping.
                ShardMC.LoopTimeline = false;
                ShardMC.Play( );

                ShardMC.ItemNameTF.SetText( ItemNameLoc );
                ShardMC.DescriptionContainer.DescriptionTF.SetText( DescriptionLoc );
                // Frame 26 spawns the shard effects and model; the labelled frame starts the
                // progress bar animation.
                ShardMC.AddFrameScript( 26, SpawnShardFX );
                ShardMC.AddFrameScript( kProgressBarFrameLabel, StartProgressBar );


                ShardMC.BigAmountTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Bottom;
                ShardMC.BigAmountTF.SetText( Reward.Quantity );

                PlayerProfile profile = PlayerProfile.Instance;
                GameDatabase data = GameDatabase.Instance;
                // grab the normal shard data first
                long curr = profile.InventoryData.ItemCount( Reward.Id );
                long req = 0; // start at 0 so that if we don't find a match we Hide the progress bar
                // Minifig shards use the per-minifig requirement and turn red for explorer-tagged
                // minifigs; set shards take entry 1 of SetShardTable and turn yellow.
                if( CurrentMinifigItem != null )
                {
                    req = MinifigManagerComponent.Instance.GetShardRequirement( Reward.Id );
                    if( CurrentMinifigItem.Tags.Contains( MinifigTags.kExplorerTag ) )
                    {
                        // recolour to red theme
                        ShardMC.ShardGraphic.Image.GotoAndStop( "red" );
                        ShardMC.ShardSwipe1.GotoAndStop( "red" );
                        ShardMC.ShardSwipe2.GotoAndStop( "red" );
                    }
                }
                else if( CurrentSetItem != null )
                {
                    req = data.SetShardTable[ 1 ];
                    ShardMC.ShardGraphic.Image.GotoAndStop( "yellow" );
                    ShardMC.ShardSwipe1.GotoAndStop( "yellow" );
                    ShardMC.ShardSwipe2.GotoAndStop( "yellow" );
                }

                // The first display shows the count without this reward: with curr 12 and quantity
                // 5 the value is 7, so a requirement of 10 shows 0.7 filled, 7 / 10 in light
                // purple and no ready bar. If the quantity exceeds curr, the clamp gives 0 and the
                // fill background is hidden.
                if( ShardMC.ProgressBar != null )
                {
                    ShardMC.ProgressBar.Visible = req > 0;
                    if( req > 0 )
                    {
                        float val = Math.Min( curr, GameMath.Clamp( curr - Reward.Quantity, 0, curr ) );
                        // val is a float, so this division is fractional rather than integer.
                        ShardMC.ProgressBar.SetProgress( val / req );
                        ShardMC.ProgressBar.TF.TextColor = val >= req ? kColorGreen: kColorLightPurple;
                        ShardMC.ProgressBar.TF.Alpha = 1.0f;
                        ShardMC.ProgressBar.TF.SetText( String.Format( "{0} / {1}", val, req ) );
                        ShardMC.ProgressBar.ReadyBar.Visible = val >= req;
                        ShardMC.ProgressBar.FillBG.Visible = val > 0;
                    }
                }
            }

            /// <summary>
            /// On a tap before the progress label, it does at once what the timeline would: clears
            /// effects, spawns the model, swaps the shard art, jumps to the label and starts the
            /// bar. It returns false so the reward stays on screen; any later tap falls through to
            /// the base and advances.
            /// </summary>
            public override bool Skip()
            {
                if (ShardMC.CurrentFrame < ShardMC.GetFrameIndex( kProgressBarFrameLabel ) )
                {
                    CleanUpVFX();
                    SpawnModel();
                    SwapShardImage();
                    ShardMC.GotoAndPlay( kProgressBarFrameLabel );
                    StartProgressBar( ShardMC );
                    return false;
                }
                return base.Skip();
            }

            /// <summary>
            /// Removes every tracked effect from View, empties the list and detaches ShardFX from
            /// the clip; both Skip and End call it.
            /// </summary>
            private void CleanUpVFX( )
            {
                // clean up any vfx that have been added to view
                foreach( CSBdaeDisplay vfx in VFXList )
                {
                    if( vfx != null )
                    {
                        View.RemoveChild( vfx );
                    }
                }
                VFXList.Clear( );
                ShardMC?.RemoveChild( ShardFX );
            }

            /// <summary>
            /// Teardown order: effects, the shard clip, the pending minifig load, then the minifig
            /// and set models.
            /// </summary>
            public override void End()
            {
                // clean up any vfx that have been added to view
                CleanUpVFX( );


                // cleanup shard sequence clip
                if( ShardMC != null )
                {
                    View.RemoveChild( ShardMC );
                }

                mMinifigLoader?.Cancel( );
                DestroyMinifig( );
                if( legoSetObject != null )
                {
                    legoSetObject.Destroy( );
                    legoSetObject = null;
                }
            }

            /// <summary>
            /// Sets the shard picture to the reward item's image; the null-conditional chain does
            /// nothing when the clip or its image parts are missing.
            /// </summary>
            private void SwapShardImage( )
            {
                // image swap shard with correct shard.
                GameDatabase data = GameDatabase.Instance;
                var texturePath = data.GetItemImage( Reward.Id );
                ShardMC?.ShardImage?.Image?.SwapImage( texturePath, MovieClipScaleMode.ConstrainAll );
            }

            /// <summary>
            /// Each model is started only while its field is null. A minifig's CurrentModel is set
            /// only when its async load finishes, so a second call before then starts a new load,
            /// and SetupMinifig3DModel cancels the earlier one.
            /// </summary>
            private void SpawnModel()
            {
                if (CurrentMinifigItem != null && CurrentModel == null)
                {
                    SetupMinifig3DModel( Reward.Id );
                }
                if (CurrentSetItem != null && legoSetObject == null)
                {
                    SetupLegoSet3DModel( );
                }
            }

            /// <summary>
            /// Frame script: builds the LegendaryShards effect with the reward's image on each
            /// shard, swaps the main shard image, starts the 3D model, and adds rarity glows when
            /// the reward has a VFX type string.
            /// </summary>
            private void SpawnShardFX( MovieClip shardContainer )
            {
                GameDatabase data = GameDatabase.Instance;

                // start VFX animation for shards
                ShardFX = new LegendaryShards( );
                // swap the shared image of the effect
                var texturePath = data.GetItemImage( Reward.Id );
                // Children that are not ShardImageFX are left unchanged.
                ShardFX.Shards.Children.ForEach( ( DisplayObject shard ) =>
                {
                    ( shard as ShardImageFX )?.SwapImage( texturePath, MovieClipScaleMode.ConstrainAll );
                } );
                // make sure we have the ShardSequenceContainer to access its ShardImage
                ShardSequenceContainer container = shardContainer as ShardSequenceContainer;
                if( container != null )
                {
                    // image swap the shard to display the correct reward
                    container.ShardImage?.Image?.SwapImage( texturePath, MovieClipScaleMode.ConstrainAll );
                }

                shardContainer.AddChild( ShardFX );
                ShardFX.Play( );
                // Both the effect and its inner shards play once without looping.
                ShardFX.LoopTimeline = false;
                ShardFX.Shards.Play( );
                ShardFX.Shards.LoopTimeline = false;

                // generate the correct BDAE filenames for this particular reward's rarity
                string quality = Reward.GetVFXTypeString( );
                SpawnModel( );

                // The quality string is inserted into both glow template paths; a null or empty
                // string means no glow effects.
                if( !String.IsNullOrEmpty( quality ) )
                {
                    // add the background VFX
                    CSBdaeDisplay backgroundVFX = new CSBdaeDisplay( $"Templates/VFX/ui/vfx_gatcha_charactershard_glow02_{quality}_bg.tx" );
                    // Both glows sit at the shard image's position, at scale 1500, without
                    // looping.
                    backgroundVFX.X = container.ShardImage.X;
                    backgroundVFX.Y = container.ShardImage.Y;
                    backgroundVFX.UniformScale = 1500.0f;
                    backgroundVFX.Loop = false;
                    // Index 0 places the background glow behind everything on the view; the front
                    // glow goes at NumChildren, above everything.
                    View.AddChildAt( backgroundVFX, 0 );
                    VFXList.Add( backgroundVFX );

                    // add the full-screan VFX
                    CSBdaeDisplay frontVFX = new CSBdaeDisplay( $"Templates/VFX/ui/vfx_gatcha_charactershard_glow01_{quality}.tx" );
                    frontVFX.X = container.ShardImage.X;
                    frontVFX.Y = container.ShardImage.Y;
                    frontVFX.UniformScale = 1500.0f;
                    frontVFX.Loop = false;
                    View.AddChildAt( frontVFX, View.NumChildren );
                    VFXList.Add( frontVFX );
                }
            }

            /// <summary>
            /// Animates the bar to the player's current count over the requirement. Example: curr
            /// 12 and req 10 animate to 1.0 and show 12 / 10, dimmed in kColorProgressComplete,
            /// with the ready bar; curr 4 and req 10 animate to 0.4 in light purple.
            /// </summary>
            private void StartProgressBar( MovieClip shardContainer )
            {
                // make sure we have the ShardSequenceContainer to access its ProgressBar
                ShardSequenceContainer container = shardContainer as ShardSequenceContainer;
                PlayerProfile profile = PlayerProfile.Instance;
                GameDatabase data = GameDatabase.Instance;
                // start the progress bar animation for raising from empty to full.
                // grab the normal shard data first
                long curr = profile.InventoryData.ItemCount( Reward.Id );
                float req = 0; // start at 0 so that if we don't find a match we Hide the progress bar
                if( CurrentMinifigItem != null )
                {
                    // check if minifig has already been unlocked/is an unlockable
                    req = MinifigManagerComponent.Instance.GetShardRequirement( Reward.Id );
                }

                // Set shards use entry 1 of SetShardTable; only one of the two items is ever set,
                // so at most one branch applies.
                if( CurrentSetItem != null )
                {
                    req = GameDatabase.Instance.SetShardTable[ 1 ];
                }

                if( container.ProgressBar != null )
                {
                    container.ProgressBar.Visible = req > 0;
                    // not even a unlockable, don't bother showing the Progress Bar
                    if( req > 0 )
                    {
                        // see how far through the ShardRequirements table they've gone and update progress
                        container.ProgressBar.UpdateProgress( Math.Min( curr, req ) / req, 25 );

                        // req is a float, so this is a float division: 12 / 10 = 1.2 counts as
                        // ready, while 9 / 10 = 0.9 does not.
                        bool _ready = curr / req >= 1;
                        if( _ready )
                        {
                            container.ProgressBar.TF.TextColor = kColorProgressComplete;
                            container.ProgressBar.TF.Alpha = 0.4f;  // dimmed
                        }
                        else
                        {
                            container.ProgressBar.TF.TextColor = kColorLightPurple;
                            container.ProgressBar.TF.Alpha = 1.0f;  // not-dimmed
                        }

                        container.ProgressBar.TF.SetText( String.Format( "{0} / {1}", curr, req ) );

                        container.ProgressBar.FillBG.Visible = curr > 0;
                        container.ProgressBar.ReadyBar.Visible = _ready;
                    }
                    else
                    {
                        // A requirement of 0 or less hides the bar together with its ready and
                        // fill parts.
                        container.ProgressBar.Visible = false;
                        container.ProgressBar.ReadyBar.Visible = false;
                        container.ProgressBar.FillBG.Visible = false;
                    }
                }
            }
            #region 3DModel
            /// <summary>
            /// Destroys the minifig and its details object and nulls both; the async loaders
            /// compare against these fields to drop results that are no longer current.
            /// </summary>
            private void DestroyMinifig( )
            {
                if( CurrentModel != null )
                {
                    CurrentModel.Destroy( );
                    CurrentModel = null;
                }

                if( CurrentModelDetails != null )
                {
                    CurrentModelDetails.Destroy( );
                    CurrentModelDetails = null;
                }
            }

            /// <summary>
            /// Starts an async load of the minifig template under MinifigNode with a spinner;
            /// OnModelLoadComplete receives the result. Any earlier pending load is cancelled
            /// first.
            /// </summary>
            private void SetupMinifig3DModel( string storeId )
            {
                MinifigItem minifigData = GameDatabase.Instance.TryGetMinifigItem( storeId );

                GameObject minifigHolder = Room.GetChildByName( "MinifigNode" );
                mMinifigLoader?.Cancel( );
                mMinifigLoader = DLCManager.Instance.LoadGameObject( minifigHolder, minifigData.Template,
                    CreateOptions.DisabledWithoutParticleEffects, Spinner.MakeSpinnerForAsyncMinifigLoad( minifigHolder ),
                    OnModelLoadComplete );
            }

            /// <summary>
            /// Counts as locked when there is no profile or when the profile's unlocked minifigs
            /// lack this id.
            /// </summary>
            bool IsMinifigLocked( string storeId )
            {
                PlayerProfile profile = PlayerProfile.Instance;
                if( profile == null )
                {
                    return true;
                }
                return !profile.UnlockedMinifigs.ContainsKey( storeId );
            }

            /// <summary>
            /// Null or disposed results are logged and ignored. A valid model becomes CurrentModel,
            /// gets a render layer based on its lock state, and starts its idle clip; its details
            /// object loads in the background.
            /// </summary>
            private void OnModelLoadComplete( GameObject model )
            {
                if( model == null || model.IsDisposed( ) )
                {
                    Common.LogUtils.Warning( $"Bad data being set in. Model -> {model} || Disposed -> {model?.IsDisposed( )}." );
                    return;
                }
                mMinifigLoader = null;
                CurrentModel = model;
                CurrentModel.RenderLayers = IsMinifigLocked( Reward.Id ) ? "2000" : "";
                // CurrentModelDetails may still be null here, in which case only the runtime
                // binder part of SetMinifigAnimation applies; the details load sets the clip again
                // afterwards.
                SetMinifigAnimation( "details_idle", true );

                // Not awaited; the task checks on its own whether the model is still current.
                MoreAsync.FireAndForgetTask( LoadModelDetailsAndEnableAsync( ) );
            }

            /// <summary>
            /// Loads the details object named by the model's MinifigDetailsComponent under
            /// MinifigNode. It returns false when there is no path, when the load is cancelled, or
            /// when the model changed during the load; on success it registers the details with the
            /// binder and sets the idle clip again.
            /// </summary>
            private async Task<bool> LoadModelDetailsAsync( GameObject model )
            {
                string templatePath = model?.GetComponent<MinifigDetailsComponent>( )?.DetailsFilePath;
                if( String.IsNullOrEmpty( templatePath ) ) return false;

                GameObject minifigHolder = Room.GetChildByName( "MinifigNode" );
                try
                {
                    // The default token does not cancel the load; the check that follows handles
                    // staleness instead.
                    GameObject details = await TemplateUtils.CreateObjectAsync( minifigHolder, templatePath, CreateOptions.None, default( CancellationToken ) );
                    // The sequence may have ended while the details were loading.
                    if( model != CurrentModel )
                    {
                        details?.Destroy( );
                        return false;
                    }
                    CurrentModelDetails = details;
                }
                catch( OperationCanceledException )
                {
                    // A cancelled load leaves no details, so the method returns false below.
                    CurrentModelDetails = null;
                }
                if( CurrentModelDetails == null )
                {
                    return false;
                }

                // Registers the details node's id with the model's runtime binder before the idle
                // clip is set again.
                var runtimeBinder = model?.GetComponent<RuntimeAnimationBinderComponent>( );
                runtimeBinder?.AddAnimation( CurrentModelDetails.NodeId );
                SetMinifigAnimation( "details_idle", true );
                return true;
            }

            /// <summary>
            /// Captures CurrentModel before awaiting, so a result for a model destroyed or replaced
            /// in the meantime is discarded and nothing gets enabled.
            /// </summary>
            private async Task LoadModelDetailsAndEnableAsync( )
            {
                GameObject model = CurrentModel;
                bool loaded = await LoadModelDetailsAsync( model );
                if( model != CurrentModel )
                {
                    return;
                }
                Common.LogUtils.Assert( loaded, "Unable to load model details." );
                if( loaded )
                {
                    // The model was created with DisabledWithoutParticleEffects and is enabled
                    // only here, after its details have loaded.
                    CurrentModel.Enabled = true;
                }
            }

            /// <summary>
            /// Sets the named clip on the details object's embedded animator when one is present,
            /// and on the model's runtime binder when the binder has that clip. Non-looping clips
            /// also subscribe OnMinifigAnimDone and set mIsAnimActive.
            /// </summary>
            private void SetMinifigAnimation( string anim, bool isLoop )
            {
                if( CurrentModelDetails != null )
                {
                    var embeddedAnimator = CurrentModelDetails.GetComponent<EmbeddedAnimatorComponent>( );
                    if( embeddedAnimator != null )
                    {
                        embeddedAnimator.CurrentClipName = anim;
                        embeddedAnimator.Loop = isLoop;
                        embeddedAnimator.TimeScale = 1.0f;
                        if( !isLoop )
                        {
                            embeddedAnimator.EventHandlers += OnMinifigAnimDone;
                            mIsAnimActive = true;
                        }
                    }
                }

                if( CurrentModel != null )
                {
                    var runtimeBinder = CurrentModel.GetComponent<RuntimeAnimationBinderComponent>( );
                    if( runtimeBinder != null && runtimeBinder.GetClipIndex( anim ) >= 0 )
                    {
                        runtimeBinder.CurrentClipName = anim;
                        runtimeBinder.Loop = isLoop;
                        runtimeBinder.TimeScale = 1.0f;
                        if( !isLoop )
                        {
                            runtimeBinder.EventHandlers += OnMinifigAnimDone;
                            mIsAnimActive = true;
                        }
                    }
                }
            }

            void OnMinifigAnimDone( object sender, AnimatorEventArgs e )
            {

            }

            /// <summary>
            /// Replaces any existing set model under SetNode: a set the profile has no data for
            /// shows the unbuilt template, otherwise the built one.
            /// </summary>
            private void SetupLegoSet3DModel( )
            {
                if( legoSetObject != null )
                {
                    legoSetObject.Destroy( );
                    legoSetObject = null;
                }
                GameObject setHolder = Room.GetChildByName( "SetNode" );

                if( PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData( Reward.Id ) == null )
                {
                    legoSetObject = TemplateUtils.CreateObject( setHolder, CurrentSetItem.UnbuiltSetTemplate, CreateOptions.None );
                }
                else
                {
                    legoSetObject = TemplateUtils.CreateObject( setHolder, CurrentSetItem.SetTemplate, CreateOptions.None );
                }
            }

            #endregion
            #region - Private Memberse
            /// <summary>
            /// Set model for set shards; SetupLegoSet3DModel and End destroy it.
            /// </summary>
            private GameObject legoSetObject { get; set; }
            /// <summary>
            /// Loaded minifig, set by OnModelLoadComplete and cleared by DestroyMinifig.
            /// </summary>
            private GameObject CurrentModel { get; set; }
            /// <summary>
            /// Details object belonging to CurrentModel, set by LoadModelDetailsAsync.
            /// </summary>
            private GameObject CurrentModelDetails { get; set; }
            #endregion

            /// <summary>
            /// Set to true whenever a non-looping minifig clip is started.
            /// </summary>
            bool mIsAnimActive = false;
        }
    }
}
