/*
 * Drives the campaign chapter-select menu by pairing a chapter tab controller with a side panel
 * controller, both built in OnSetupView. It re-raises their taps as ILevelSelector events that
 * carry the selected tab. After a battle, StartEntryAnimations stores its flags and starts a delay
 * timer. The timer's tick either plays the chapter unlock animation, which then chains into the
 * panel slide-in through OnUnlockAnimComplete, or goes straight to the slide-in. OnSetupView must
 * run before the other methods, since they dereference both sub-controllers without null checks.
 */
using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.LevelSelector;
using UserInterface;
using System.Linq;
using Game.Components.Notifications;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfCampaignLevelSelectorMenuView))]
    public class CampaignLevelSelectorController : MenuController, ILevelSelector
    {

        private ChapterSelectController   mChapterController;
        private SidePanelController       mSidePanelController;
        private Timer                     mEntryAnimDelayTimer;

        /// <summary>
        /// These three fields are set by StartEntryAnimations and read later by the timer tick
        /// handlers and SetData, so they carry the post-battle context across the delay.
        /// </summary>
        private bool mCanUnlockChapter    = false;
        private bool mShowPanelSlideAnim  = false;
        private int  mCompletedChapterIndex = 0;

        #region ILevelSelector Callbacks    

            public event Action<int> OnBattleConfirmed;
            public event Action<int> OnMultiSimTriggered;
            public event Action OnRefreshAttemptsButton;
            public event Action<int, int> OnSelectedChapterChanged;
            public event Action AnimateMap;

        #endregion

        /**
         * Called to trigger entry animations for the panel after completing a battle
         *  canUnlockChapter:    Whether they have completed a chapter to animate unlocking
         *  switchingChapters:   Whether the player is completing the currently selected chapter. 
         *                          Will animate the side panel out from under the tab bar.
         *  completedChapterIndex: The chapter index being completed
         */
        public void StartEntryAnimations( bool canUnlockChapter, bool switchingChapters, int completedChapterIndex = -1, int delayMS = 0 )
        {
            // Stopping any pending timer and making a fresh one keeps an earlier call's tick from
            // also firing and stops handlers from piling up on a single timer.
            mEntryAnimDelayTimer?.Stop();
            mEntryAnimDelayTimer = new Timer( delayMS );
            mCanUnlockChapter = canUnlockChapter;
            // For example, completedChapterIndex -1 always slides the panel in, while index 2 with
            // switchingChapters false leaves the panel visible and later just refreshes it with
            // Show(true).
            mShowPanelSlideAnim = switchingChapters || (completedChapterIndex == -1);
            mCompletedChapterIndex = completedChapterIndex;

            if( mShowPanelSlideAnim )
            {
                mSidePanelController.Hide();
            }

            if( completedChapterIndex >= 0 )
            {       
                // The completed chapter is disabled up front only when an unlock will be animated,
                // so it shows in its pre-unlock state during the delay.
                if( canUnlockChapter )
                    mChapterController.DisableChapter( completedChapterIndex );
                mEntryAnimDelayTimer.Tick += AnimateUnlockChapter;
            }
            else
            {
                mEntryAnimDelayTimer.Tick += AnimatePanelSlideIn;
            }

            mEntryAnimDelayTimer.Start();
            
        }  


        public void OnInit()
        {
            Push( null );
        }

        public void OnDestroy()
        {
            mEntryAnimDelayTimer?.Stop();
            mEntryAnimDelayTimer = null;
            mSidePanelController?.Destroy();
            mChapterController = null;
            mSidePanelController = null;
            // Pop runs last, after the timer and sub-controllers are released, so no tick can
            // reach a destroyed panel.
            Pop();
        }

        public void OnUpdate()
        {
            if( mSidePanelController != null )
                mSidePanelController.OnUpdate();
        }

        protected override void OnSetupView( IUIView view )
        {
            // The view must be the SwfCampaignLevelSelectorMenuView; any other type reaches the
            // chapter controller as null through the as cast.
            mChapterController = new ChapterSelectController( (view as SwfCampaignLevelSelectorMenuView) );
            mChapterController.OnSelectedChapterChanged += SelectedChapterChanged;
            mSidePanelController = new SidePanelController();
            mSidePanelController.OnAuto += OnAutoTapped;
            mSidePanelController.OnBattle += OnBattleTapped;
            mSidePanelController.OnRefreshAttempts += OnRefreshAttemptsTapped;
        }

        private void OnRefreshAttemptsTapped()
        {
            OnRefreshAttemptsButton?.Invoke(); 
        }

        private void SelectedChapterChanged( int previous, int current )
        {
            OnSelectedChapterChanged?.Invoke( previous, current );
        }

        private void OnBattleTapped()
        {
            // Battle and Auto both report the tab selected at tap time, so the receiver works out
            // the chapter from the tab index.
            OnBattleConfirmed?.Invoke( mChapterController.SelectedTab );
        }

        private void OnAutoTapped()
        {
            OnMultiSimTriggered?.Invoke( mChapterController.SelectedTab );
        }

        private void AnimateUnlockChapter(object sender, EventArgs args)
        {
            mEntryAnimDelayTimer?.Stop();
            mEntryAnimDelayTimer = null;

            // Removing before adding keeps a repeated unlock from subscribing the slide-in twice
            // and running it twice.
            mChapterController.OnUnlockAnimComplete -= AnimatePanelSlideIn;
            mChapterController.OnUnlockAnimComplete += AnimatePanelSlideIn;
            mChapterController.AnimateUnlockChapter( mCanUnlockChapter, mCompletedChapterIndex );
        }

        private void AnimatePanelSlideIn(object sender, EventArgs args)
        {
            mEntryAnimDelayTimer?.Stop();
            mEntryAnimDelayTimer = null;

            AnimatePanelSlideIn();
        }

        private void AnimatePanelSlideIn()
        {
            // Show(true) versus Show(false) is the only difference the side panel sees between a
            // plain refresh and the animated entry.
            if( mShowPanelSlideAnim == false )
            {
                // If the player is being forced back to the selection screen instead of unlocking a chapter etc.
                // Directly show the side panel data instead.
                mSidePanelController.Show( true );
            }
            else
            {
                // The chapter dialog is only attempted when the current game state is the campaign
                // map, and the pattern match also supplies its controller.
                if( GameStateManager.Instance.CurrentGameState is GSCampaignMap mapView )
                    mapView.mCampaignMapController.TryBeginChapterDialog();

                AnimateMap?.Invoke();
                mSidePanelController.Show( false );
            }
        }

        public void SetData( Campaign campaign, int chapterIndex, BattleData data )
        {
            EventCampaignData eventCampaignData = null;

            // An Event campaign uses its event-specific data only if the database has an entry for
            // its EventId; otherwise it falls back to the general campaign data.
            if( campaign is Event && GameDatabase.Instance.EventsCampaignDataList.ContainsKey( ( campaign as Event ).EventId ) )
            {
                eventCampaignData = GameDatabase.Instance.EventsCampaignDataList[ ( campaign as Event ).EventId ];
            }

            if( eventCampaignData != null )
                mSidePanelController.SetData( eventCampaignData, data );
            else
                mSidePanelController.SetData( campaign, data );

            List<ChapterCompletionData> campaignProgressionData;
            // TryGetValue leaves the list null for a campaign with no progression entry, and the
            // check below skips that case.
            PlayerProfile.Instance.CampaignProgressionData.TryGetValue( campaign.CampaignId, out campaignProgressionData );

            // For example, with mCompletedChapterIndex 3 and a list of count 3, one blank entry is
            // appended, giving count 4. This changes the list stored in the profile dictionary
            // itself, and only one entry is added per call.
            if( campaignProgressionData != null && mCompletedChapterIndex >= 0 && campaignProgressionData.Count <= mCompletedChapterIndex )
            {
                // If this is a double completion of a locked chapter, we may need to fudge the completion data
                //  for where the player is in the chapter progression
                campaignProgressionData.Add( new ChapterCompletionData() );        
            }
        }

        public void SetTabs( int selectedTab, int unlockedTabs, List<CampaignChapter> chapters )
        {
            // Setup has to come first so the tab count and chapters exist before a selection is
            // applied.
            mChapterController.Setup( unlockedTabs, chapters );
            mChapterController.SetSelectedTab( selectedTab );
        }

        public void SetSelectedTab( int selectedTab )
        {
            mChapterController.SetSelectedTab( selectedTab );
            // Unlike SetTabs, this path also refreshes the chapter buttons after changing the
            // selection.
            mChapterController.UpdateButtons();
        }
    }
}
