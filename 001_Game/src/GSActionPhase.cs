/*
 * Runs the battle game state. Its loading sequence prepares DLC content for every template the
 * current battle needs, loads the battle level if it is not already loaded, initialises the battle
 * managers and HUD, plays the intro video the first time, and then pads loading to at least 2.5
 * seconds. While the state is active, app focus changes pause and restart the battle timer and try
 * to open the pause popup. The open popup is held in mPauseMenuPopup, and its OnPop handler
 * re-checks tutorials that were stopped when focus came back. Stopping the state tears down the
 * popup and the HUD and sets the battle audio states.
 */
using Common;
using Game.Components.UI;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
    /// <summary>
    /// Scene state for a battle. The optional bootstrap team, battle template and campaign let it
    /// set up a battle itself in PrepareDLC; without them it uses the battle ActionPhaseDataManager
    /// already holds.
    /// </summary>
    internal class GSActionPhase : SceneGameState
    {
        private APPauseMenuPopupController mPauseMenuPopup;

        private World World => GameApplication.Instance.World;

        /// <summary>
        /// PrepareDLC uses the bootstrap team and template only when both are non-null.
        /// </summary>
        private List<MinifigInformation> BootstrapMinifigIds;
        private string BootstrapBattleTemplate;
        /// <summary>
        /// When set, PrepareDLC builds a campaign battle for the campaign's current chapter; when
        /// null with a bootstrap team, it builds a tutorial battle.
        /// </summary>
        private Campaign Campaign;

        /// <summary>
        /// Passes nulls, so all bootstrap fields stay null and PrepareDLC uses the current battle
        /// already held by ActionPhaseDataManager.
        /// </summary>
        public GSActionPhase()
        : this(null, null, null)
        {
        }

        public GSActionPhase(List<MinifigInformation> figIds, string battlePath, Campaign campaign)
        {
            if (figIds != null)
                BootstrapMinifigIds = figIds;
            if (battlePath != null)
                BootstrapBattleTemplate = battlePath;
            if (campaign != null)
                Campaign = campaign;
        }

        /// <summary>
        /// Set when regaining app focus opens the pause popup; OnPauseMenuPopped reads it to
        /// re-check tutorials once that popup closes.
        /// </summary>
        private bool mRestartTutorials = false;

        /// <summary>
        /// Completed by OnVideoCompleted, either when the intro video stops or at once when the
        /// video is skipped, and awaited by the loading sequence. SetResult throws on a second
        /// call, so it can complete only once per instance.
        /// </summary>
        private TaskCompletionSource<object> VideoSeenSource = new TaskCompletionSource<object>();

        /// <summary>
        /// Measures the time spent loading so the last loading step can pad the total to 2.5
        /// seconds.
        /// </summary>
        private Stopwatch fakeDelayStopwatch = new Stopwatch();

        /// <summary>
        /// Does nothing when no popup is open; otherwise it closes the popup without the tutorial
        /// restart and sets ActionPhaseManager's pause multiplier back to 1.
        /// </summary>
        public void CloseAPPausePopup()
        {
            if (mPauseMenuPopup != null)
            {
                ForceClosePausePopup();
                ActionPhaseManager.Instance.GamePauseMultiplier = 1;
            }
        }

        /// <summary>
        /// Opens the pause popup unless one is already open or the battle is beginning, ending, in
        /// its opening sequence or in dialogue, and returns whether it opened one. A null
        /// ActionPhaseManager gives a null state, which matches none of these, so the popup can
        /// still open.
        /// </summary>
        public bool TrySpawnPausePopup()
        {
            var phaseState = ActionPhaseManager.Instance?.State;
            if (mPauseMenuPopup == null && phaseState != ActionPhaseManager.ActionPhaseState.Ending && phaseState != ActionPhaseManager.ActionPhaseState.Beginning && phaseState != ActionPhaseManager.ActionPhaseState.OpeningSequence && phaseState != ActionPhaseManager.ActionPhaseState.Dialogue)
            {
                mPauseMenuPopup = new APPauseMenuPopupController(ActionPhaseDataManager.Instance.CurrentBattle);
                mPauseMenuPopup.OnExitMissionRequested += OnRequestExitBattle;
                mPauseMenuPopup.OnAudioStateChangeRequested += (bool state) =>
                {
                    // The popup reports whether audio should be on, so mute is set to the inverse;
                    // the select sound plays only when audio is turned on.
                    GameSoundManager.Instance.IsMute = !state;
                    if (state)
                    {
                        GameSoundManager.Instance.PlaySound("play_menu_select");
                    }
                };
                mPauseMenuPopup.PushQueued(null);
                // Removing before adding keeps OnPauseMenuPopped subscribed only once.
                mPauseMenuPopup.OnPop -= OnPauseMenuPopped;
                mPauseMenuPopup.OnPop += OnPauseMenuPopped;
                return true;
            }
            else
            {
                // When a popup is refused and none is open, the pop handler still runs, so a
                // pending tutorial restart is handled straight away.
                if (mPauseMenuPopup == null)
                {
                    OnPauseMenuPopped();
                }
                return false;
            }
        }

        /// <summary>
        /// Unsubscribes before popping, so closing the popup this way skips OnPauseMenuPopped and
        /// its tutorial restart. It then drops the reference so a new popup can be opened.
        /// </summary>
        public void ForceClosePausePopup()
        {
            if (mPauseMenuPopup != null)
            {
                mPauseMenuPopup.OnPop -= OnPauseMenuPopped;
                mPauseMenuPopup.OnExitMissionRequested -= OnRequestExitBattle;
                mPauseMenuPopup.PopIfTopmost(true);
                mPauseMenuPopup = null;
            }
        }


        public Task VideoCompletedTask => VideoSeenSource.Task;

        /// <summary>
        /// Builds the loading sequence as serial steps, each starting after the previous one
        /// finishes: start the stopwatch, base loading, DLC, level, Init, start the intro video,
        /// wait for the video, then pad to the minimum time.
        /// </summary>
        public override TaskGroup CreateLoadingTasks()
        {
            var serialTasks = new SerialTaskGroup();

            serialTasks.AddTask(() =>
            {
                fakeDelayStopwatch.Start();
            });

            serialTasks.AddTask(base.CreateLoadingTasks());

            // Runs on the main thread. Because the group is serial, the DLC load finishes before
            // LoadLevel starts.
            serialTasks.AddTaskMainThread(async () =>
            {
                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.DLC, "[WAIT] Prepare DLC");

                await PrepareDLC();

                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.DLC, "[OK] Prepare DLC");
                LogUtils.Info("LoadingTasks finished: GSActionPhase.PrepareDLC");
            });

            serialTasks.AddTaskMainThread(async () =>
            {
                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.LoadLevel, "[WAIT] GSActionPhase.LoadLevel");

                await LoadLevel();
                LogUtils.Info("LoadingTasks finished: GSActionPhase.LoadLevel");

                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.LoadLevel, "[OK] GSActionPhase.LoadLevel");
            });

            serialTasks.AddTaskMainThread(() =>
            {
                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.GSActionPhaseInit, "[WAIT] GSActionPhase.Init");

                Init();

                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.GSActionPhaseInit, "[OK] GSActionPhase.Init");
                LogUtils.Info("LoadingTasks finished: GSActionPhase.Init");
            });

            // The intro video plays only outside sandbox mode and only until the player profile
            // records it as seen. Otherwise OnVideoCompleted is called directly, so the wait in
            // the next step ends at once.
            serialTasks.AddTask(() =>
            {
                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.IntroVideo, "[INIT] GSActionPhase.VideoStarted");

                if (!SandboxBootstrapper.InSandboxMode && !PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.IntroVideo))
                {
                    var introVideo = new VideoController();
                    introVideo.SetFile("Video/intro.webm");
                    introVideo.VideoStopped += OnVideoCompleted;
                    introVideo.Push(null);
                    GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_intro_cinematic");
                }
                else
                {
                    OnVideoCompleted(this, new EventArgs());
                }

                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.IntroVideo, "[WAIT] GSActionPhase.VideoStarted");
                LogUtils.Info("LoadingTasks finished: GSActionPhase.VideoStarted");
            });

            // Holds the loading sequence until the intro video has stopped or has been skipped.
            serialTasks.AddTask(async () =>
            {
                await VideoCompletedTask;

                LoadingScreenControllerComponent.Instance.UpdateLoadingInfoText(LoadingScreenInfoType.IntroVideo, "[OK] GSActionPhase.VideoStarted");
                LogUtils.Info("LoadingTasks finished: GSActionPhase.VideoCompleted");
            });

            // Pads loading to at least 2.5 seconds. For example, 1800 ms elapsed gives a 700 ms
            // delay, while 3000 ms elapsed gives a negative span and no delay.
            serialTasks.AddTask(async () =>
            {
                fakeDelayStopwatch.Stop();
                TimeSpan elapsed = fakeDelayStopwatch.Elapsed;
                TimeSpan delayTimer = TimeSpan.FromMilliseconds(2500) - elapsed;

                if (delayTimer > TimeSpan.Zero)
                {
                    await Task.Delay(delayTimer);
                }
            });

            return serialTasks;
        }

        /// <summary>
        /// Called by the video's VideoStopped event and also directly with this as the sender. Only
        /// a real video is unsubscribed, popped and marked as seen in the profile, but the
        /// completion source is set in both cases.
        /// </summary>
        private void OnVideoCompleted(object sender, EventArgs e)
        {
            if (sender is VideoController videoController)
            {
                videoController.VideoStopped -= OnVideoCompleted;
                videoController.Pop();
                PlayerProfile.Instance.FlaggedEventsData.CompleteEvent(FlaggedEventsType.IntroVideo);
            }

            VideoSeenSource.SetResult(null);
        }

        /// <summary>
        /// Collects every template path the current battle needs and returns DLCManager's load task
        /// for them. With no current battle it returns a completed task.
        /// </summary>
        private Task PrepareDLC()
        {
            var battleData = ActionPhaseDataManager.Instance;

            // A battle is set up here only when both bootstrap values are present; otherwise the
            // battle already in ActionPhaseDataManager is used.
            if (BootstrapMinifigIds != null && BootstrapBattleTemplate != null)
            {
                var bootstrapTeam = new List<MinifigData>();
                foreach (var minifigInfo in BootstrapMinifigIds)
                {
                    var minifigData = minifigInfo.ToData();
                    // Entries whose ToData returns null are left out of the team.
                    if (minifigData != null)
                    {
                        bootstrapTeam.Add(minifigData);
                    }
                }

                // Without a campaign the team plays a tutorial battle. With a campaign, the battle
                // data and campaign battle are built for the campaign's current chapter index.
                if (Campaign == null)
                {
                    battleData.SetCurrentTutorialBattle(bootstrapTeam, BootstrapBattleTemplate);
                }
                else
                {
                    battleData.PlayerQuestTeam = bootstrapTeam;
                    battleData.CurrentBattleData = new BattleData(battleData.GameObject, BootstrapBattleTemplate, Campaign.Chapters[Campaign.CurrentChapterIndex], Campaign.CurrentChapterIndex, true);
                    battleData.SetCurrentCampaignBattle(BootstrapBattleTemplate, Campaign.CurrentChapterIndex, Campaign);
                }
            }

            if (battleData.CurrentBattle == null)
            {
                return Task.CompletedTask;
            }

            // Collects the store ids of the player team, the guest when there is one, and every
            // enemy in every wave.
            var playerMinifigId = battleData.PlayerQuestTeam.Select(m => m.StoreId);
            var guestMinifigId = battleData.GuestMinifigData?.StoreId;
            if (guestMinifigId != null) playerMinifigId = playerMinifigId.Concat(Enumerable.Repeat(guestMinifigId, 1));
            var enemyMinifigId = battleData.CurrentBattle.Waves.SelectMany(w => w.EnemyMinifiginfos.Select(m => m.StoreId));

            // Player and NPC tempaltes
            var minifigTemplates = playerMinifigId.Concat(enemyMinifigId)
                .Select(id => GameDatabase.Instance.TryGetMinifigItem(id)?.Template);

            // Ids with no minifig item or an empty template are dropped, but the battlefield
            // template added below is not checked.
            var minifigTemplatesList = minifigTemplates.
                Where(t=>!String.IsNullOrEmpty(t)).ToList();

            // Field template
            minifigTemplatesList.Add(battleData.CurrentBattle.BattleFieldTemplatePath);

            // Find all dialog keys we're going to need
            var dialogKeysForWave = battleData.CurrentBattle.Waves.
                Where(w => !String.IsNullOrEmpty(w.OnWaveBeginDialogueKey)).
                Select(w => w.OnWaveBeginDialogueKey)
                .ToList();

            if (!String.IsNullOrEmpty(battleData.CurrentBattle.OnBattleEndDialogueKey))
            {
                dialogKeysForWave.Add(battleData.CurrentBattle.OnBattleEndDialogueKey);
            }

            var dialogNPCTemplates = new List<string>();
            // Find dialogs for each wave that contain extra NPC
            foreach (var dialogKey in dialogKeysForWave)
            {
                // Dialogues that are not found are skipped. Each dialogue state adds its minifig's
                // template when that minifig has a non-empty one.
                var dialog = DialogueDatabase.Instance.TryGetDialogue(dialogKey);

                if (dialog != null)
                {
                    foreach (var state in dialog.States)
                    {
                        var nextNPCTemplate = (GameDatabase.Instance.TryGetMinifigItem(state.MinifigId)?.Template ?? string.Empty);
                        if (nextNPCTemplate != string.Empty)
                        {
                            dialogNPCTemplates.Add(nextNPCTemplate);
                        }
                    }
                }
            }
            // Make sure we also load all of NPCs for dialog
            minifigTemplatesList.AddRange(dialogNPCTemplates);

            // The player's selected set and the enemy set each add their set ability template, but
            // only when both the id and the template are non-empty.
            var battleSetIds = new[] { battleData.CurrentSetSelection, battleData.CurrentBattle.EnemySetId };
            var setTemplates = battleSetIds.
                Where(sid => !String.IsNullOrEmpty(sid)).
                Select(sid => GameDatabase.Instance.TryGetSetItem(sid)?.SetAbilityTemplate).
                Where(template => !String.IsNullOrEmpty(template)).
                ToArray();

            minifigTemplatesList.AddRange(setTemplates);

            // Distinct removes duplicates, such as the same minifig on both teams or appearing in
            // several waves.
            return DLCManager.Instance.LoadDLCFromFilePaths(minifigTemplatesList.Distinct());
        }

        /// <summary>
        /// Loads the battle level and plays the ambience start sound only when no
        /// ActionPhaseManager is active in the world; otherwise it returns a completed task and
        /// keeps the existing level.
        /// </summary>
        private Task LoadLevel()
        {
            if (World.GetActiveComponent<ActionPhaseManager>() == null)
            {
                GameSoundManager.Instance.PlaySound("sfx_ambiance_start");
                return World.LoadLevelFromFile("Scenes/Gameplay/ActionPhase.level");
            }
            else
            {
                return Task.FromResult(true);
            }
        }

        /// <summary>
        /// Requires the battle manager, the battle data manager and the combat HUD to all be
        /// present, and logs an error if any is missing. When all exist, it clears the auto-play
        /// flag, initialises the battle, spawns the HUD and routes the HUD's settings request to
        /// the pause popup.
        /// </summary>
        private void Init()
        {
            var actionPhaseManager = ActionPhaseManager.Instance;
            var battleDataManager = ActionPhaseDataManager.Instance;
            var hudController = APCombatHudControllerComponent.Instance;
            if(actionPhaseManager != null && battleDataManager != null && hudController != null)
            {
                battleDataManager.WasAutoPlayUsed = false;
                actionPhaseManager.Init();
                hudController.Controller.Spawn();
                hudController.OnRequestSettings += () => TrySpawnPausePopup();
            }
            else
            {
                LogUtils.Error("Unable to find ActionPhaseManager");
            }
        }

        /// <summary>
        /// Listeners are added on resume and removed on suspend, so focus changes affect the battle
        /// only while this state is active.
        /// </summary>
        private void SetupListeners()
        {
            GameApplication.Instance.World.AppFocusGained += OnAppFocusGained;
            GameApplication.Instance.World.AppFocusLost += OnAppFocusLost;
        }

        private void ClearListeners()
        {
            GameApplication.Instance.World.AppFocusGained -= OnAppFocusGained;
            GameApplication.Instance.World.AppFocusLost -= OnAppFocusLost;
        }

        /// <summary>
        /// Losing focus pauses the battle timer.
        /// </summary>
        private void OnAppFocusLost()
        {
            ActionPhaseManager.Instance.PauseBattleTimer();
        }

        /// <summary>
        /// Regaining focus restarts the timer and tries to open the pause popup. If the popup
        /// opens, any running tutorial is stopped and the current turn's triggered flag is cleared,
        /// so the tutorial can start again after the popup closes.
        /// </summary>
        private void OnAppFocusGained()
        {
            ActionPhaseManager.Instance.StartBattleTimer();
            if (TrySpawnPausePopup())
            {
                mRestartTutorials = true;
                if (TutorialManager.Instance.IsTutorialActive)
                {
                    if (ActionPhaseManager.Instance.CurrentTurn != null)
                    {
                        ActionPhaseManager.Instance.CurrentTurn.HasTriggeredTutorial = false;
                    }
                    TutorialManager.Instance.ForceStopCurrentTutorial();
                }
            }
        }

        private void OnRequestExitBattle()
        {
            ActionPhaseManager.Instance?.ExitBattle();
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            SetupListeners();
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            ClearListeners();
        }

        /// <summary>
        /// Clears the popup's listeners and pops it, then clears the HUD and sets the battle and
        /// environment audio states for leaving the battle.
        /// </summary>
        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            mPauseMenuPopup?.ClearListeners();
            mPauseMenuPopup?.PopIfTopmost(true);
            APUIHudManager.Clear();
            APCombatHudControllerComponent.Instance?.Controller.Despawn();
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_loading_out");
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_environments", "menu");
        }

        public override bool ShouldTransitionOnDisconnect()
        {
            return false;
        }

        public override bool ShouldShowDisconnectionPopup()
        {
            return false;
        }

        /// <summary>
        /// Runs when the pause popup closes. The restart flag is cleared only inside its branch, so
        /// while a tutorial is still active the restart stays pending for a later pop.
        /// </summary>
        private void OnPauseMenuPopped()
        {
            mPauseMenuPopup = null;
            if (mRestartTutorials && TutorialManager.Instance.IsTutorialActive == false)
            {
                var tutManager = TutorialManager.Instance;
                var popup = UIPopupManager.Instance;
                var actionPhaseTurn = ActionPhaseManager.Instance.CurrentTurn;
                // Tutorials are re-checked only for a turn that has not triggered one. With the
                // rewards popup on top, the rewards screen tutorials are checked; otherwise the
                // action phase tutorials for the attacker are checked, and the turn records
                // whether one started.
                if (actionPhaseTurn != null && (actionPhaseTurn.HasTriggeredTutorial == false))
                {
                    if (popup != null && popup.TopPopup != null && popup.TopPopup is APRewardsPopupController)
                    {
                        tutManager?.CheckAndStartTutorials(RequiredScreen.RewardsScreen);
                    }
                    else
                    {
                        actionPhaseTurn.HasTriggeredTutorial = tutManager?.CheckAndStartTutorials(RequiredScreen.ActionPhase, actionPhaseTurn.Attacker?.StoreId) == true;
                    }
                }
                mRestartTutorials = false;
            }
        }
    }
}
