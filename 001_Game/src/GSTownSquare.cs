/*
 * Scene game state for the town square hub. Loading runs as a serial group: the base tasks first,
 * then the town square template loaded as DLC, then the MainMenu level, then Init, with the last
 * three on the main thread. On resume it refreshes campaign unlocks and pending rewards and hides
 * the bars. It then either waits for a playing fade-in, through OnFadeInComplete, or at once shows
 * the UI and runs TransitionComplete. On suspend it hides the bars and disables the "TownSquare"
 * object, and TransitionComplete enables it again. The static sFirstArrival flag is shared by
 * every instance, so the first "launch" pointcut is handled only once per process.
 */
using Game.Components;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.VSS;
using LogUtils = Common.LogUtils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
    internal class GSTownSquare : SceneGameState
    {
        /// <summary>
        /// Loaded through DLCManager in CreateLoadingTasks before the level file is loaded.
        /// </summary>
        const String kTownSquareTemplate = "Templates/Home/TownSquare.tx";

        bool mIsInitialized = false;
        /// <summary>
        /// Static, so it outlives any one GSTownSquare. It becomes true the first time a launch
        /// pointcut is fired or suppressed, and it never goes back to false here.
        /// </summary>
        static Boolean sFirstArrival = false;

        Ixtarex.Engine.World World { get => GameApplication.Instance.World; }

        public GSTownSquare()
        {
            PointcutLocation = "MainMenu";
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_PIPTOWN;
        }

        public override TaskGroup CreateLoadingTasks()
        {
            // The tasks go into a SerialTaskGroup in the order base, DLC, level, Init, so Init is
            // the last step added.
            var group = new SerialTaskGroup();
            group.AddTask(base.CreateLoadingTasks());

            group.AddTaskMainThread(async () =>
            {
                await Game.DLCManager.Instance.LoadDLCFromFilePath(kTownSquareTemplate);
                LogUtils.Info("LoadingTasks finished: GSTownSquare. Load Townsquare DLC");
            });
            group.AddTaskMainThread(async () =>
            {
                await LoadLevel();
                LogUtils.Info("LoadingTasks finished: GSTownSquare.LoadLevel");
            });
            group.AddTaskMainThread(() =>
            {
                Init();
                LogUtils.Info("LoadingTasks finished: GSTownSquare.Init");
            });
            return group;
        }

        Task LoadLevel()
        {
            return World.LoadLevelFromFile("Scenes/Gameplay/MainMenu.level");
        }

        void Init()
        {
            // Init only flips mIsInitialized; calls after the first one do nothing.
            if (mIsInitialized)
            {
            }
            else
            {
                mIsInitialized = true;
            }
        }

        /// <summary>
        /// Walks the level-gated features from the lowest gate value up. Each feature is matched to
        /// the town square object whose ObjectType string equals the feature key. For the first
        /// feature that is unlocked but not built, it rotates the lobby camera toward that
        /// feature's child under "BuildingLabelAnchors". Example: with features {Shop: 5, Forge:
        /// 2}, Forge is checked first, and if it is unlocked and unbuilt the camera turns to it and
        /// Shop is never looked at.
        /// </summary>
        private void PanToUnbuiltBuilding()
        {
            if (Components.TownSquareController.Instance == null)
                return;

            // OrderBy sorts ascending and keeps the source order for equal values, so features
            // with the same gate level are tried in database order.
            var orderedBuildingsKvps = GameDatabase.Instance.LevelGatedContent.OrderBy(feature => feature.Value);
            foreach (var feature in orderedBuildingsKvps)
            {
                var corrospondingTSO = Components.TownSquareController.Instance.TownSquareObjects
                    .Find(tso => tso.ObjectType.ToString() == feature.Key);

                // A feature with no matching town square object is skipped rather than ending the
                // search.
                if (corrospondingTSO == null)
                    continue;

                if (PlayerProfile.Instance.HasUnlockedTownSquareFeature(corrospondingTSO.ObjectType)
                && !PlayerProfile.Instance.HasBuiltTownSquareFeature(corrospondingTSO.ObjectType))
                {
                    var labelAnchors = Components.TownSquareController.Instance.GameObject.GetChildByName("BuildingLabelAnchors");
                    var target = labelAnchors.GetChildByName(feature.Key);

                    var toTarget = target.WorldPosition - CameraDirectorComponent.Instance.DefaultCamera.GameObject.WorldPosition;
                    var toTargetNormalized = toTarget.GetNormalized();

                    // Builds a rotation that looks from the default camera's position toward the
                    // anchor, with world up as the up axis.
                    var toTargetRotation = Quaternion.LookRotation(toTargetNormalized, Vector3.Up);

                    var rotationParent = CameraDirectorComponent.Instance.DefaultCamera.GameObject.Parent;

                    // The auto-rotate is requested on the camera's parent object. When that parent
                    // has no LobbyCameraController, nothing moves, but the loop still stops at
                    // this building.
                    LobbyCameraController lobbyCameraController = rotationParent.GetComponent<LobbyCameraController>();
                    if ( lobbyCameraController != null )
                        lobbyCameraController.StartAutoRotateCamera(toTargetRotation.ToEulerDeg() * Vector3.Up, lobbyCameraController.AutoRotateDuration);
                    // Only the first eligible building in gate order is used.
                    break;
                }
            }
        }

        /// <summary>
        /// Runs once the state is visible, either straight from OnStateResumed or after the fade-in
        /// ends. It re-enables and restyles the town square, rebuilds its objects when flagged, and
        /// pushes queued popups. With no popup showing, it tries tutorials, and if none starts it
        /// pans to an unbuilt building. It then handles the one-time launch pointcut and starts the
        /// camera ease-in.
        /// </summary>
        void TransitionComplete()
        {
            if (World.Root.GetChildByName("TownSquare") != null)
            {
                World.Root.GetChildByName("TownSquare").Enabled = true;

                CheckVisualProfile();

                // When the controller is null, the ?? false skips the rebuild. Otherwise every
                // object is set up again once and the flag is cleared, so the next resume does not
                // repeat it.
                if (Components.TownSquareController.Instance?.ShouldUpdateBuildings ?? false)
                {
                    Components.TownSquareController.Instance.TownSquareObjects.ForEach(tso => tso.SetupObject());
                    Components.TownSquareController.Instance.ShouldUpdateBuildings = false;
                }
            }

            UIPopupManager uiPopupMgr = UIPopupManager.Instance;
            if (uiPopupMgr != null)
            {
                // Queued popups are pushed before ActivePopupCount is read below, so any popup
                // shown here blocks the tutorial and camera pan on this pass.
                uiPopupMgr.PushAllQueued();
            }

            // Do this only while the last state was NOT a menu state.
            // Otherwise a popup that is queued (but was not displayed because of the lack of visibility)
            // will surface all at once when loading the main menu.
            GSTransitionComponent stateCmp = GameStateManager.Component.GameObject.GetComponent<GSTransitionComponent>();
            // Tutorials or the pan run only when no popup is active, a transition component
            // exists, and either the state being loaded is a GSTownSquare or no extra states are
            // stacked.
            if ((uiPopupMgr?.ActivePopupCount ?? 0) == 0 && stateCmp != null && (stateCmp.StateToLoad is GSTownSquare || !stateCmp.RefObject.ExtraStatesInStack.Any()))
            {
                // The pan is a fallback that runs only when no tutorial was started for the
                // PipTown screen.
                if (!TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.PipTown, null))
                {
                    PanToUnbuiltBuilding();
                }
            }

            // Special case for first loading the game we don't start the tutorial first
            if (!sFirstArrival && PlayerProfile.Instance.FlaggedEventsData.IsTutorialComplete(TutorialType.FinalStep))
            {
                // sFirstArrival is set before each call on purpose. The override TriggerPointCut
                // then sees it already true and forwards "launch" with the given first_time value.
                // If the flag were still false, the override would turn the call into launch with
                // first_time false. On the first-ever launch, FirstLaunch is marked complete after
                // firing, so later runs take the non-first branch.
                if (PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.FirstLaunch))
                {
                    sFirstArrival = true;
                    TriggerPointCut("launch", false);
                }
                else
                {
                    sFirstArrival = true;
                    TriggerPointCut("launch", true);
                    PlayerProfile.Instance.FlaggedEventsData.CompleteEvent(FlaggedEventsType.FirstLaunch);
                }
            }

            CameraEaseInComponent cameraEaseInComp = CameraDirectorComponent.Instance.DefaultCamera.GetComponent <CameraEaseInComponent>();
            cameraEaseInComp.Start();
        }

        /// <summary>
        /// The profile checks and tutorial load run before the UI is shown, on every resume and not
        /// only the first.
        /// </summary>
        protected override void OnStateResumed()
        {
            base.OnStateResumed();

            PlayerProfile.Instance.CampaignProfileData.CheckAllCampaignUnlockRequirements();
            PlayerProfile.Instance.ProfileFieldsData.GivePendingRewards();
            TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.PipTown, false);

            Components.UI.FreemiumBarController.Instance?.Hide();
            if(Components.UI.BottomBarController.Instance != null) Components.UI.BottomBarController.Instance.Visible = false;

            // During a fade-in the UI and TransitionComplete wait for OnFadeInComplete. The
            // handler removes itself, so it runs once for each resume that subscribed.
            if (FadeToBlackControllerComponent.Instance != null && FadeToBlackControllerComponent.Instance.IsFadePlaying)
            {
                FadeToBlackControllerComponent.Instance.OnFadeInComplete += OnTransitionComplete;
            }
            else
            {
                // Same order as OnTransitionComplete: the bars are shown before TransitionComplete
                // runs.
                ShowUIElements();
                TransitionComplete();
            }

            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_mainmenu");
        }

        protected override void OnAppResumed()
        {
            base.OnAppResumed();

            // When the app returns to the foreground, launch is fired again with resumed set to
            // true. This happens only if first launch is recorded and this process has already had
            // its first arrival.
            if (PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.FirstLaunch) && sFirstArrival)
            {
                base.TriggerPointCut("launch", false, true);
            }
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            // Each camera component is optional, and a missing one is skipped.
            World.MainCamera.GetComponent<LobbyCameraController>()?.Clamp();
            World.MainCamera.GetComponent<CameraEaseInComponent>()?.Init(false);
        }

        /// <summary>
        /// Undoes the visible setup from OnStateResumed. Disabling "TownSquare" here is matched by
        /// re-enabling it in TransitionComplete.
        /// </summary>
        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();

            Components.UI.FreemiumBarController.Instance?.Hide();
            if(Components.UI.BottomBarController.Instance != null) Components.UI.BottomBarController.Instance.Visible = false;

            PlayerProfile.Instance.CampaignProfileData.CheckAllCampaignUnlockRequirements();

            GameObject townSquare = World.Root.GetChildByName("TownSquare");
            if (townSquare != null)
            {
                townSquare.Enabled = false;
            }
        }

        /// <summary>
        /// While the final tutorial step is incomplete, or a tutorial is ready, every pointcut is
        /// dropped but sFirstArrival is still set. A later real launch therefore goes to the branch
        /// that forwards names unchanged. Example: after the tutorials, the first pointcut named
        /// "shop" with sFirstArrival false is replaced by launch with first_time false.
        /// </summary>
        public override void TriggerPointCut(string name, bool first_time = false, bool resumed = false)
        {
            if (!PlayerProfile.Instance.FlaggedEventsData.IsTutorialComplete(TutorialType.FinalStep)
                || TutorialManager.Instance.IsTutorialReady)
            {
                sFirstArrival = true;
                return;
            }
            else if (name != "exit_section")
            {
                // The first non-exit pointcut of the process is turned into "launch", and the
                // caller's name and flags are dropped.
                if (!sFirstArrival)
                {
                    sFirstArrival = true;
                    base.TriggerPointCut("launch", false);
                }
                else
                {
                    base.TriggerPointCut(name, first_time, resumed);
                }
            }
            else
            {
                // Once past the tutorial gate, "exit_section" is always forwarded unchanged, even
                // before the first arrival.
                base.TriggerPointCut(name, first_time, resumed);
            }
        }

        /// <summary>
        /// Applies the visual profile stored in the player's flagged events to the town square's
        /// visuals controller, when one is present. Its only caller runs it after checking that
        /// "TownSquare" exists.
        /// </summary>
        void CheckVisualProfile()
        {
            GameObject townSquare = World.Root.GetChildByName("TownSquare");
            var visualsController = townSquare.GetComponent<TownSquareVisualsController>();
            if (visualsController != null)
            {
                visualsController.SetCurrentProfile(PlayerProfile.Instance.FlaggedEventsData.TownSquareVisualProfile);
            }
        }

        /// <summary>
        /// Unsubscribes first so a later fade does not run the transition again for this resume.
        /// </summary>
        private void OnTransitionComplete()
        {
            FadeToBlackControllerComponent.Instance.OnFadeInComplete -= OnTransitionComplete;
            ShowUIElements();
            TransitionComplete();
        }

        /// <summary>
        /// Shows the bottom bar and moves the freemium bar to its lobby look with soft currency,
        /// hard currency and energy.
        /// </summary>
        private void ShowUIElements()
        {
            Components.UI.BottomBarController.Instance.Visible = true;
            Components.UI.FreemiumBarController.Instance.TransitionTo(FreemiumBarVisualState.Lobby,
                FreemiumBarElementType.SoftCurrency, FreemiumBarElementType.HardCurrency, FreemiumBarElementType.Energy);
        }
    }
}
