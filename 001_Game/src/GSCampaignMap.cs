/*
 * A scene game state that shows one campaign's chapter map and decides, from how it was entered,
 * which chapter to show and whether to animate a new battle node or a chapter unlock. The
 * constructors only record indices, the target battle template and a snapshot of the player level.
 * The CampaignMapController is created and spawned when the state resumes, and that is where the
 * UI tabs, entry animations and battle data are set up. Loading first makes sure the main menu
 * level is the current level. While the state is active it listens for profile level changes, so a
 * level up can unlock the next chapter either at once or after a level-up popup closes; suspending
 * unsubscribes and tears the controller down.
 */
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Threading.Tasks;
using Common;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Used to display the campaign map
    /// </summary>
    public class GSCampaignMap : SceneGameState
    {
        /// <summary>
        /// Raised by DispatchNodeSelected with a battle definition and that definition's template
        /// path.
        /// </summary>
        public delegate void CampaignSelectedEvent(BattleDefinition currentBattle, string template);
        public event CampaignSelectedEvent OnCampaignNodeSelected;
        /// <summary>
        /// The chapter shown on the map, which can differ from the last unlocked one;
        /// SetCurrentChapter keeps it in step with the controller.
        /// </summary>
        private int mCurrentChapterIndex = 0;
        /// <summary>
        /// The highest chapter index the map treats as unlocked. It starts at the campaign's
        /// CurrentChapterIndex and only AnimateUnlockChapterFromLevelUp moves it, by one per call.
        /// </summary>
        private int mLastUnlockedChapterIndex = 0;
        public Campaign CurrentCampaign { get; private set; }
        public bool IsReplayable { get; private set; } = true;
        /// <summary>
        /// Stars of a battle just won for the first time. Only the completion constructor sets it,
        /// and ResetRecentCompletionData clears it back to 0.
        /// </summary>
        public int RecentlyCompletedBattleStars { get; set; } = 0;
        public bool AnimateNextNodeUnlock { get; set; } = false;
        /// <summary>
        /// OnStateResumed consumes this flag and then clears it, so the chapter unlock animation
        /// plays on one resume only.
        /// </summary>
        public bool AnimateNextChapterUnlock { get; set; } = false;

        /// <summary>
        /// These members read through mCampaignMapController, which stays null until the first
        /// OnStateResumed, so reading them earlier throws; ActiveCampaignUI alone uses a
        /// null-conditional and returns null instead.
        /// </summary>
        public BattleDefinition CurrentBattle { get => mCampaignMapController.CurrentBattle; }
        public int CurrentChapterIndex { get => mCurrentChapterIndex; }
        public string GetCurrentBattleTemplate() => mCampaignMapController.GetTemplateByBattleDefinition(CurrentBattle);
        public CampaignMapHelper CampaignHelper { get => mCampaignMapController.CampaignHelper; }

        public ILevelSelector ActiveCampaignUI { get => mCampaignMapController?.ActiveCampaignMapUI; }

        /// <summary>
        /// Created on the first resume and kept afterwards; suspending despawns it but does not
        /// null it, so later resumes reuse the same instance.
        /// </summary>
        public CampaignMapController mCampaignMapController;
        
        /// <summary>
        /// The battle the map should focus, where an empty string means none. LaunchCampaign hands
        /// it to the controller and SelectBattle replaces it.
        /// </summary>
        private string mTargetBattleTemplate;

        /// <summary>
        /// Snapshot of the player level. OnStateResumed compares it with the profile to detect a
        /// level up gained away from the map, and OnLevelUp refreshes it.
        /// </summary>
        private int mPlayerLevel;

        /// <summary>
        /// In the serial group the base loading tasks finish before LoadLevel starts, and LoadLevel
        /// is queued to run on the main thread.
        /// </summary>
        public override TaskGroup CreateLoadingTasks()
        {
            SerialTaskGroup group = new SerialTaskGroup();
            group.AddTask(base.CreateLoadingTasks());

            // Loading
            group.AddTaskMainThread(async () =>
            {
                await LoadLevel();
                LogUtils.Info("LoadingTasks finished: " + nameof(GSCampaignMap) + ".LoadLevel");
            });

            return group;
        }

        private Task LoadLevel()
        {
            // Loads the main menu level only when a different level is current; otherwise it
            // returns a completed task so loading continues at once.
            if (GameApplication.Instance.World.CurrentLevelPath != "Scenes/Gameplay/MainMenu.level")
                return GameApplication.Instance.World.LoadLevelFromFile("Scenes/Gameplay/MainMenu.level");

            return Task.FromResult(true);
        }

        public GSCampaignMap(Campaign campaign)
            : this(campaign, true)
        {
        }

        /// <summary>
        /// Entry for a normal visit: the map shows the campaign's current chapter with no target
        /// battle and no node animation.
        /// </summary>
        public GSCampaignMap(Campaign campaign, bool isReplayable)
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_MAP;
            CurrentCampaign = campaign;
            IsReplayable = isReplayable;
            mLastUnlockedChapterIndex = CurrentCampaign.CurrentChapterIndex;
            mCurrentChapterIndex = CurrentCampaign.CurrentChapterIndex;
            mTargetBattleTemplate = "";

            PlayerProfile profile = PlayerProfile.Instance;

            // Example: the campaign is at chapter 2, its progression list has 2 entries (chapters
            // 0 and 1) and there are 5 chapters, so chapter 2 has no progress yet and its unlock
            // is animated. With 3 entries, or with chapter 4 of 5, nothing is animated.
            if (mCurrentChapterIndex > 0 && // Has been played already
                profile.CampaignProgressionData.ContainsKey(CurrentCampaign.CampaignId) && // There is data about this campaign
                mCurrentChapterIndex == profile.CampaignProgressionData[CurrentCampaign.CampaignId].Count && // There are no progression about the current chapter, yet
                mCurrentChapterIndex < CurrentCampaign.Chapters.Count - 1) // There are more chapters remaining
            {
                AnimateNextChapterUnlock = true;
            }

            mPlayerLevel = profile.PlayerLevel;

        }

        /// <summary>
        /// Opens the map on an explicit chapter, focused on the given battle template, without
        /// setting either unlock animation.
        /// </summary>
        public GSCampaignMap(Campaign campaign, int targetChapterIndex, string battleTemplate)
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_MAP;
            CurrentCampaign = campaign;
            // Events carry their own replay flag; every other campaign is replayable.
            if (campaign is Event)
            {
                IsReplayable = (campaign as Event).IsReplayable;
            }
            else
            {
                IsReplayable = true;
            }
            mLastUnlockedChapterIndex = CurrentCampaign.CurrentChapterIndex;
            mCurrentChapterIndex = targetChapterIndex;
            mTargetBattleTemplate = battleTemplate;
            mPlayerLevel = PlayerProfile.Instance.PlayerLevel;
        }

        /// <summary>
        /// Entry after a battle ends. A first completion turns on the node unlock animation and
        /// records the stars, while a repeat completion leaves the stars at 0.
        /// </summary>
        public GSCampaignMap(Campaign campaign, int chapterIndex, string completedBattle, int completedStars, bool firstCompletion)
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_MAP;
            AnimateNextNodeUnlock = firstCompletion;
            AnimateNextChapterUnlock = false;
            
            CurrentCampaign = campaign;
            
            if (campaign is Event)
            {
                IsReplayable = (campaign as Event).IsReplayable;
            }
            else
            {
                IsReplayable = true;
            }

            if (firstCompletion)
            {
                RecentlyCompletedBattleStars = completedStars;
                // If more chapters are unlocked than the completed one, the map jumps to the last
                // unlocked chapter with no target battle and returns before the remaining fields
                // are set; mLastUnlockedChapterIndex and mPlayerLevel are set before returning.
                if (CurrentCampaign.UnlockedChapterCount - 1 > chapterIndex)
                {
                    mLastUnlockedChapterIndex = CurrentCampaign.CurrentChapterIndex;
                    mPlayerLevel = PlayerProfile.Instance.PlayerLevel;
                    // Animates the chapter unlock unless the completed chapter is the campaign's
                    // final one.
                    AnimateNextChapterUnlock = chapterIndex < CurrentCampaign.Chapters.Count - 1;
                    mTargetBattleTemplate = "";
                    // Example: UnlockedChapterCount 3 and a battle completed in chapter 0 give 2 >
                    // 0, so the map opens chapter 2.
                    mCurrentChapterIndex = CurrentCampaign.UnlockedChapterCount - 1;
                    return;
                }
                else if (campaign.Chapters[chapterIndex].LastNormalBattle == completedBattle) // This is the last battle of the current chapter,  we should animate the new chapter unlock IF IT'S UNLOCKED
                {
                    // Only sets the flag; OnStateResumed later uses the next chapter's
                    // CheckRemainingLocks to decide whether the unlock really animates.
                    AnimateNextChapterUnlock = chapterIndex < CurrentCampaign.Chapters.Count - 1;
                }
            }

            mLastUnlockedChapterIndex = CurrentCampaign.CurrentChapterIndex;
            mCurrentChapterIndex = chapterIndex;
            mTargetBattleTemplate = completedBattle;
            mPlayerLevel = PlayerProfile.Instance.PlayerLevel;
        }


        #region GameState Methods

        protected override void OnStateSuspended()
        {
            // Unsubscribes before teardown so no level-up callback reaches a despawned controller;
            // camera, despawn and cleanup then run in that order.
            PlayerProfile.Instance.ProfileFieldChangedEvent -= OnProfileDataChanged;
            mCampaignMapController.DeactivateCampaignCamera();
            mCampaignMapController.Despawn();
            mCampaignMapController.CleanupCampaignElements();
            base.OnStateSuspended();
        }

        protected override void OnStateResumed()
        {
            // The controller is built with the chapter index current at the first resume.
            if (mCampaignMapController == null)
            {
                mCampaignMapController = new CampaignMapController(CurrentCampaign, mCurrentChapterIndex, this);
            }

            // UI setup runs only when Spawn succeeds; the profile subscription and audio states
            // below run either way.
            if (mCampaignMapController.Spawn(CurrentCampaign, this))
            {
                // Check to see if we've gained enough experience to level up while calculating battle results
                bool hasLeveledUp = mPlayerLevel < PlayerProfile.Instance.PlayerLevel;
                bool isLastBattleInChapter = CurrentCampaign.Chapters[mCurrentChapterIndex].LastNormalBattle == GetCurrentBattleTemplate();
                // True when the shown chapter is either the last unlocked index recorded at
                // construction or the highest unlocked chapter of the campaign.
                bool isMaxReachedChapter = CurrentChapterIndex == mLastUnlockedChapterIndex || CurrentChapterIndex == CurrentCampaign.UnlockedChapterCount - 1;
                int chapterEntryDelay = CampaignManagerComponent.Instance.ChaptersPanelEntryDelayMS;

                // Adds 300 to the panel entry delay when no chapter unlock animation is pending.
                if (!AnimateNextChapterUnlock)
                    chapterEntryDelay += 300;

                ActiveCampaignUI.OnInit();

                // Event campaigns show event energy; other campaigns show the BinEnergy bar when
                // EnergyUsed is "BinEnergy", and regular energy otherwise.
                FreemiumBarElementType barElementType =
                    CampaignManagerComponent.Instance.GetEventCampaignByCampaignId(CurrentCampaign.CampaignId, false) != null ?
                        FreemiumBarElementType.EventEnergy :
                        CurrentCampaign.EnergyUsed == "BinEnergy" ?
                            FreemiumBarElementType.BinEnergy :
                            FreemiumBarElementType.Energy;

                // A level gained away from the map that makes the next chapter unlockable: SetTabs
                // gets one fewer unlocked chapter than in the other branch, the entry animation
                // runs without a chapter unlock, and OnLevelUp plays it, switching chapters only
                // if the last battle of the furthest chapter was just played.
                if (hasLeveledUp && CanUnlockNextChapter())
                {
                    ActiveCampaignUI.SetTabs(mCurrentChapterIndex, CurrentCampaign.UnlockedChapterCount - 1, CurrentCampaign.Chapters);
                    ActiveCampaignUI.StartEntryAnimations(false, false, -1, chapterEntryDelay);
                    ActiveCampaignUI.SetData(CurrentCampaign, mCurrentChapterIndex, CampaignManagerComponent.Instance.RecreateBattleData(mCampaignMapController, this));
                    OnLevelUp(isLastBattleInChapter && isMaxReachedChapter);
                }
                else
                {
                    // Will we animate a chapter switch?
                    bool animateChapterUnlock = AnimateNextChapterUnlock;
                    // Only when the chapter's last battle was played and chapters remain beyond
                    // the unlocked count does the next chapter's lock check decide the animation.
                    if (AnimateNextChapterUnlock && isLastBattleInChapter && CurrentCampaign.Chapters.Count > CurrentCampaign.UnlockedChapterCount)
                    {
                        animateChapterUnlock = CurrentCampaign.Chapters[CurrentCampaign.UnlockedChapterCount].CheckRemainingLocks(); // It's only unlocked if all it's locks have been unlocked from the last battle of the previous chapter
                    }
                    // Example on chapter 1 with the unlock flag set: 1 when the unlock animates, 2
                    // when it doesn't; -1 when no unlock was flagged.
                    int newChapterIndex = AnimateNextChapterUnlock ? (animateChapterUnlock ? mCurrentChapterIndex : mCurrentChapterIndex + 1) : -1;
                    bool animateLastPanel = AnimateNextChapterUnlock && isMaxReachedChapter;
                    ActiveCampaignUI.SetTabs(mCurrentChapterIndex, CurrentCampaign.UnlockedChapterCount, CurrentCampaign.Chapters);
                    ActiveCampaignUI.StartEntryAnimations(animateChapterUnlock, animateLastPanel, newChapterIndex, chapterEntryDelay);
                    ActiveCampaignUI.SetData(CurrentCampaign, mCurrentChapterIndex, CampaignManagerComponent.Instance.RecreateBattleData(mCampaignMapController, this));
                }
                AnimateNextChapterUnlock = false;

                // Update top bar UI with the energy amounts for the current campaign
                FreemiumBarController.Instance.TransitionTo(Localization.CAMPAIGNS.MAP_INSTRUCTION,
                    FreemiumBarVisualState.Standard, new FreemiumBarElementType[] {
                            FreemiumBarElementType.SoftCurrency,
                            FreemiumBarElementType.HardCurrency,
                            barElementType
                    });

                TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.CampaignMap);
            }

            // Subscribed on every resume and paired with the unsubscribe in OnStateSuspended.
            PlayerProfile.Instance.ProfileFieldChangedEvent += OnProfileDataChanged;

            GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_no_battle");
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_environments", "menu");
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_campaign");

            base.OnStateResumed();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
            // Needs the controller, so OnStateResumed must have run first.
            mCampaignMapController.OnUpdate();
        }

        #endregion GameState Methods

        /// <summary>
        /// A finished non-replayable event shows the completion popup but still sets the campaign
        /// up. The replay flag and target template reach the controller before the campaign is set
        /// and the camera activated.
        /// </summary>
        public void LaunchCampaign(Campaign campaign)
        {
            if (campaign is Event && !(campaign as Event).IsReplayable)
            {
                if (CampaignManagerComponent.Instance.IsCampaignComplete(campaign))
                {
                    CampaignManagerComponent.Instance.ShowEventCompletePopup();
                }
            }

            mCampaignMapController.SetIsReplayable(IsReplayable);
            mCampaignMapController.SetBattleTemplate(mTargetBattleTemplate);

            mCampaignMapController.SetCurrentCampaign(campaign);

            mCampaignMapController.ActivateCampaignCamera();
        }

        public void SetCurrentChapter(int chapter)
        {
            mCurrentChapterIndex = chapter;
            mCampaignMapController.SetCurrentChapter(chapter);
        }

        public bool IsBattleUnlocked(string battle)
        {
            return mCampaignMapController.IsBattleUnlocked(battle);
        }

        public void SelectBattle(BattleData data)
        {
            // Only records the template path; the controller gets it on the next LaunchCampaign.
            mTargetBattleTemplate = data.Path;
        }

        public void ResetRecentCompletionData()
        {
            // Clears the recent-completion flags so later visits to the map don't replay their
            // animations.
            AnimateNextNodeUnlock = false;
            AnimateNextChapterUnlock = false;
            RecentlyCompletedBattleStars = 0;
        }

        #region Other
        private void OnProfileDataChanged(ProfileFieldType type, long previous, long current)
        {
            // Animate level up unlock only if hte other two conditions are also satisfied
            if (type == ProfileFieldType.Level)
            {
                // CanUnlockNextChapter is still checked inside OnLevelUp; this only decides
                // whether the view also switches to the new chapter.
                bool switchChapters = AnimateNextChapterUnlock && mCurrentChapterIndex == mLastUnlockedChapterIndex;
                OnLevelUp(switchChapters);
            }
        }

        /// <summary>
        /// If the next chapter can be unlocked, the animation waits until a level-up popup on top
        /// closes, or plays now. The level snapshot is refreshed either way, so OnStateResumed
        /// won't count this level up again.
        /// </summary>
        private void OnLevelUp(bool switchChapters)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            if (CanUnlockNextChapter())
            {
                // Check to see which popup we are playing
                int newChapterIndex = mLastUnlockedChapterIndex + 1;
                if (UIPopupManager.Instance.TopPopup is PlayerLevelUpPopupController)
                {
                    // Queue up our transition if so and update the index - We set this to happen when the popup closes
                    PlayerLevelUpPopupController levelUpPopup = UIPopupManager.Instance.TopPopup as PlayerLevelUpPopupController;
                    // Each such call adds another handler to this popup's OnPop.
                    levelUpPopup.OnPop += () => AnimateUnlockChapterFromLevelUp(switchChapters);
                }
                else
                {
                    // Otherwise, animate the unlock now.
                    AnimateUnlockChapterFromLevelUp(switchChapters);
                }
            }
            mPlayerLevel = profile.PlayerLevel;
        }

        /// <summary>
        /// Public and not guarded: each call unlocks one more chapter index. When switching, the
        /// new chapter becomes current and its tab is selected before the entry animation and
        /// battle data refresh.
        /// </summary>
        public void AnimateUnlockChapterFromLevelUp(bool switchChapters)
        {
            mLastUnlockedChapterIndex++;

            int chapterEntryDelay = CampaignManagerComponent.Instance.ChaptersPanelEntryDelayMS;
            if (switchChapters)
            {
                SetCurrentChapter(mLastUnlockedChapterIndex);
                ActiveCampaignUI.SetSelectedTab(mCurrentChapterIndex);
            }
            ActiveCampaignUI.StartEntryAnimations(true, switchChapters, mLastUnlockedChapterIndex, chapterEntryDelay);
            ActiveCampaignUI.SetData(CurrentCampaign, mCurrentChapterIndex, CampaignManagerComponent.Instance.RecreateBattleData(mCampaignMapController, this));
        }

        /// <summary>
        /// Prerequisites for unlocking: progress data with entries for both the current and the
        /// last unlocked chapter, a completed last normal battle in the last unlocked chapter,
        /// which must also be the newest chapter with progress data, and more chapters left.
        /// </summary>
        private bool CanAttemptNextChapterUnlock()
        {
            PlayerProfile profile = PlayerProfile.Instance;

            List<ChapterCompletionData> progressionData;
            profile.CampaignProgressionData.TryGetValue(CurrentCampaign.CampaignId, out progressionData);

            if (!(
                progressionData != null && // If there is information about the campaign's progress
                progressionData.Count > CurrentChapterIndex && // If we haven't progressed into the next chapter
                progressionData.Count > mLastUnlockedChapterIndex &&
                CurrentCampaign.Chapters.Count > CurrentChapterIndex
                ))
            {
                return false;
            }

            // progressionData is indexed by mLastUnlockedChapterIndex. That index must be below
            // progressionData.Count, which the check above ensures.
            bool battleCompleted = progressionData[mLastUnlockedChapterIndex].IsBattleComplete(CurrentCampaign.Chapters[mLastUnlockedChapterIndex].LastNormalBattle);
            if (!battleCompleted)
            {
                return false; // We haven't completed the previous chapter's last level yet
            }

            // Example: 4 chapters, 2 progression entries and last unlocked index 1 give 1 == 1 and
            // 1 < 3, so true; with index 0 it is false.
            bool maxReachedChapter = mLastUnlockedChapterIndex == profile.CampaignProgressionData[CurrentCampaign.CampaignId].Count - 1 &&
                        mLastUnlockedChapterIndex < CurrentCampaign.Chapters.Count - 1; // There are more chapters remaining
            
            if (!maxReachedChapter)
            {
                return false; // We're not at the max unlocked chapter, or there are no more chapters to unlock
            }

            return true;
        }

        private bool CanUnlockNextChapter()
        {
            // Adds the following chapter's own lock check; a missing chapter counts as locked.
            if (CanAttemptNextChapterUnlock())
            {
                int newChapterIndex = mLastUnlockedChapterIndex + 1;
                CampaignChapter chapter = CurrentCampaign.Chapters.Count > newChapterIndex ? CurrentCampaign.Chapters[newChapterIndex] : null;
                return chapter?.CheckRemainingLocks() ?? false; // There is a new chapter available,  it's unlocked because we have the correct level, and has no more custom locks, roll the animation/transition to switch chapters, and we reset the variable
            }
            return false;
        }

        public void DispatchNodeSelected(BattleDefinition definition)
        {
            // Subscribers receive the definition and its template path.
            OnCampaignNodeSelected?.Invoke(definition, definition.TemplatePath);
        }

        #endregion
    }
}
