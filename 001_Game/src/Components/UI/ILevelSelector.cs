/*
 * Declares a level selector that is set up by OnInit and torn down by OnDestroy. Between those, it
 * is fed a campaign, a chapter and battle data, plus tab state, and it plays entry animations
 * after a delay.
 */
using System.Collections.Generic;

namespace Game.Components.UI
{
    public interface ILevelSelector
    {
        void OnInit();

        void OnDestroy();

        void SetData( Campaign campaign, int chapterIndex, BattleData data );

        void SetTabs( int selectedTab, int unlockedTabs, List<CampaignChapter> chapters );

        void SetSelectedTab ( int selectedTab );

        void StartEntryAnimations( bool canUnlockChapter, bool switchingChapters, int completedChapterIndex, int delayMS );
    }
}
