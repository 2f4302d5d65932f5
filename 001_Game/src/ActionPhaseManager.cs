/*
 * Runs one action-phase battle from setup to the closing cutscene by moving through
 * ActionPhaseState values, each change going through SetActionPhaseState, which runs the handler
 * mapped to the new state. Init builds the arena, spawns the player team, sets up enemy waves and
 * spawns the first wave while in Setup. Once the loading transition reports the state as loaded,
 * an opening cutscene or a standard entrance leads to Beginning and then Ticking, where OnUpdate
 * lets the turn manager start turns. Minifig kill and revive events keep the teams, the ready
 * queue, the wave counters and the selected enemy target in step. Several speed multipliers
 * combine into BattleSpeed, and every change is broadcast to listeners.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Common;
    using Components;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Animation.Tween;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Util;
    using LorsaRa;
    using APCombatHudController = Game.Components.UI.APCombatHudControllerComponent;
    using UIUtils = UserInterface.UIUtils;
    using Game.Components.UI;
    using Game.Components.Audio;

    /// <summary>
    /// Handles tracking state for an action phase battle.
    /// </summary>
    [Component("Action Phase/Manager", false)]
    public class ActionPhaseManager : BattleManager, IAbilityAvailabilityVerificator
    {
        /// <summary>
        /// Checks if Minifigs will always proc status effects.
        /// </summary>
        public static bool CheatGuaranteeStatusEffects = false;

        /// <summary>
        /// Allows developers to see when passives trigger.
        /// </summary>
        public static bool DebugDisplayPassives = false;

        /// <summary>
        /// Represents the different states that an ActionPhaseManager could be in.
        /// </summary>
        /// <seealso cref="SetActionPhaseState(ActionPhaseState)" />
        public enum ActionPhaseState
        {
            /// <summary>
            /// No action is occurring.
            /// </summary>
            None,

            /// <summary>
            /// The action phase is being set up and insantiated.
            /// </summary>
            Setup,

            /// <summary>
            /// The Opening sequence is occurring.
            /// </summary>
            OpeningSequence,

            /// <summary>
            /// Entrance animation is occuring.
            /// </summary>
            StandardEntrance,

            /// <summary>
            /// Action phase is beginning to tick.
            /// </summary>
            Beginning,

            /// <summary>
            /// The manager is waiting for turns to tick.
            /// </summary>
            Ticking,

            /// <summary>
            /// An ability is being animated.
            /// </summary>
            AnimatingAbility,

            /// <summary>
            /// Wait for the latest Minifig to die.
            /// </summary>
            AnimatingMinifigDeath,

            /// <summary>
            /// Spawn Enemy wave.
            /// </summary>
            SpawningWave,

            /// <summary>
            /// Presenting a character dialogue scene.
            /// </summary>
            /// <seealso cref="Common.TemplateUtils" />
            Dialogue,

            /// <summary>
            /// Battle ends.
            /// </summary>
            Ending,

            /// <summary>
            /// Resetting action phase.
            /// </summary>
            Resetting,
        }

        /// <summary>
        /// Occurs when the battle speed has changed.
        /// </summary>
        public event EventHandler<float> OnBattleSpeedChanged;

        /// <summary>
        /// Delegate for the battle's exited event.
        /// </summary>
        /// <seealso cref="OnBattleExited"/>
        public delegate void BattleExitedDelegate();

        /// <summary>
        /// Base speed chosen by the player, normally one of SpeedOptions. Read it through
        /// BattleSpeed, which folds in the slow-motion, subturn and pause multipliers.
        /// </summary>
        private float mBattleSpeed;

        /// <summary>
        /// Controls actions based on current state.
        /// </summary>
        private Dictionary<ActionPhaseState, Action> mStateChangedHandlers;
        
        /// <summary>
        /// Root object of the spawned arena. SpawnBattleArena sets it, Init spawns it only when it
        /// is still null, and SpawnMinifigs asserts that it is set.
        /// </summary>
        private GameObject BattleArena;

        /// <summary>
        /// The current reference to the targeting manager.
        /// </summary>
        public TargetingManager mTargetingManager;
        
        /// <summary>
        /// Fires after the battle has exited.
        /// </summary>
        /// <seealso cref="BattleExitedDelegate" />
        public BattleExitedDelegate OnBattleExited;

        /// <summary>
        /// TEMP: Set ability that plays before the battle.
        /// </summary>
        public AbilityComponent PlayerSetAbility;

        /// <summary>
        /// TEMP: Set ability that plays before the battle.
        /// </summary>
        public AbilityComponent EnemySetAbility;

        /// <summary>
        /// Server time of the last StartBattleTimer call. Both PauseBattleTimer and StopBattleTimer
        /// measure elapsed time from it.
        /// </summary>
        private DateTime mBattleStartTime;

        /// <summary>
        /// Manages the spawn nodes of the player's team.
        /// </summary>
        public SpawnNodeManager PlayerTeamSpawnNodeManager;

        /// <summary>
        /// Gets the current AP Manager instance.
        /// </summary>
        public static ActionPhaseManager Instance => GameApplication.Instance.World.GetActiveComponent<ActionPhaseManager>();

        /// <summary>
        /// Gets the default battle speed.
        /// </summary>
        public float DefaultSpeed => SpeedOptions[0];

        /// <summary>
        /// Scales BattleSpeed only while the base speed is at or below DefaultSpeed. Writing the
        /// value it already holds does nothing. Any real change calls BattleSpeedChanged, so
        /// listeners are told at once.
        /// </summary>
        public float SlowMotionMultiplier
        {
            get
            {
                return mSlowMotionMultiplier;
            }

            set
            {
                if (mSlowMotionMultiplier != value)
                {
                    mSlowMotionMultiplier = value;
                    BattleSpeedChanged();
                }
            }
        }

        /// <summary>
        /// Multiplies BattleSpeed at every base speed. As with the other multipliers, an unchanged
        /// value fires no event.
        /// </summary>
        public float SubturnMotionMultiplier
        {
            get
            {
                return mSubturnMotionMultiplier;
            }

            set
            {
                if (mSubturnMotionMultiplier != value)
                {
                    mSubturnMotionMultiplier = value;
                    BattleSpeedChanged();
                }
            }
        }

        /// <summary>
        /// Multiplies BattleSpeed at every base speed. A value of 0 makes BattleSpeed 0, and
        /// OnUpdate returns at once while it is 0, so turns stop being ticked.
        /// </summary>
        public float GamePauseMultiplier
        {
            get
            {
                return mGamePauseMultiplier;
            }

            set
            {
                if (mGamePauseMultiplier != value)
                {
                    mGamePauseMultiplier = value;
                    BattleSpeedChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current battle speed.
        /// Changing this automatically affects all active gameplay.
        /// </summary>
        public float BattleSpeed
        {
            get
            {
                // Slow motion counts only at or below the default speed. Example: base 1,
                // slow-motion 0.5, other multipliers 1 gives 0.5. Base 2 with the same slow-motion
                // value gives 2, because that multiplier is skipped above the default.
                if (mBattleSpeed <= DefaultSpeed)
                {
                    return (mBattleSpeed * mSlowMotionMultiplier) * mSubturnMotionMultiplier * mGamePauseMultiplier;
                }
                else
                {
                    return mBattleSpeed * mSubturnMotionMultiplier * mGamePauseMultiplier;
                }
            }
            set
            {
                if (mBattleSpeed != value)
                {
                    mBattleSpeed = value;
                    BattleSpeedChanged();
                }
            }
        }

        /// <summary>
        /// Gets the current ability report in the turn.
        /// </summary>
        public AbilityReport CurrAbilityReport => CurrentTurn?.AbilityReport;

        /// <summary>
        /// Gets the camera director for the Action phase.
        /// </summary>
        public ActionPhaseCameraDirector CameraDirector { get; private set; }

        /// <summary>
        /// Gets or sets the container where minifigs spawn.
        /// </summary>
        public GameObject BattleContainer { get; set; }

        /// <summary>
        /// Gets the current battle arena component.
        /// </summary>
        public BattleArenaComponent BattleArenaComponent => BattleArena.GetComponent<BattleArenaComponent>();

        /// <summary>
        /// Gets the current battle zone.
        /// </summary>
        public BattleZoneComponent BattleZone { get; private set; }

        /// <summary>
        /// Gets or sets the template path of the cutscene sequencer.
        /// </summary>
        [FileName("Template Path", "*.tx")]
        public string CutSceneSequencerTemplate { get; set; }

        /// <summary>
        /// Percent used by GetChargeStaggerStartingValue. It becomes a maximum stagger of percent /
        /// 100 * 1000, so 50 gives up to 500.
        /// </summary>
        public float ChargeTimeStaggerPercent { get; set; } = 0;

        /// <summary>
        /// First wave number whose minifigs receive a random charge stagger. With the default of 1,
        /// any CurrentWave of 1 or more qualifies.
        /// </summary>
        public int StaggerWaveStart { get; set; } = 1;

        /// <summary>
        /// Owns the turn sequence. CurrentTurn and the turn-forwarding members such as UseAbility,
        /// HandleAssist and SelectedAlly all read its current turn.
        /// </summary>
        public ActionPhaseTurnManager TurnManager { get; } = new ActionPhaseTurnManager();

        /// <summary>
        /// Tracks the enemy waves, the counts of remaining and total enemies, and the enemy spawn
        /// nodes. SetUpEnemyMinifigs initializes it and SpawnNextWave pulls waves from it.
        /// </summary>
        public ActionPhaseWaveManager WaveManager { get; } = new ActionPhaseWaveManager();

        /// <summary>
        /// Tracks the current state of the action phase.
        /// </summary>
        public ActionPhaseState State { get; private set; } = ActionPhaseState.Setup;

        /// <summary>
        /// Enables/disables automatic control of minifigs.
        /// </summary>
        public bool Automate
        {
            get
            {
                return mAutomate;
            }

            set
            {
                mAutomate = value;

                if (mAutomate)
                {
                    ActionPhaseDataManager.Instance.WasAutoPlayUsed = true;
                }

                CurrentTurn?.SetAutomate(mAutomate);
            }
        }

        /// <summary>
        /// Gets whether or not the battle has been exited.
        /// Also forces all participants to relinquish control and conclude animations.
        /// </summary>
        public bool HasRequestedExit { get; private set; } = false;

        /// <summary>
        /// Raised with the front-end controller of a tapped minifig, both from touch input and from
        /// ForceTargetSelect.
        /// </summary>
        public event EventHandler<MinifigAPControllerFrontEnd> OnMinifigTapped;

        /// <summary>
        /// Shared battle context. HandleAuxCounter reads the last attacker from each side out of
        /// it.
        /// </summary>
        public ActionPhaseContext Context = new ActionPhaseContext();

        /// <summary>
        /// Gets the currently selected ally.
        /// </summary>
        public override MinifigAPController SelectedAlly
        {
            get
            {
                return CurrentTurn?.SelectedAlly;
            }

            set
            {
                if (CurrentTurn != null)
                {
                    CurrentTurn.SelectedAlly = value;
                }
            }
        }

        /// <summary>
        /// Gets the current attacking controller.
        /// </summary>
        public MinifigAPControllerFrontEnd Attacker => CurrentTurn?.Attacker as MinifigAPControllerFrontEnd;

        /// <summary>
        /// Gets a list of the controllers of minifigures on the players team.
        /// </summary>
        public IReadOnlyList<MinifigAPController> PlayerControllers => PlayerTeam.ActiveMinifigs;

        /// <summary>
        /// Gets a list of the controllers of the minifigures on the enemies team.
        /// </summary>
        public IReadOnlyList<MinifigAPController> EnemyControllers => EnemyTeam.ActiveMinifigs;

        /// <summary>
        /// Gets the sequencer for manipulating ability effects in AP.
        /// </summary>
        public ActionPhaseAbilityAnimator Sequencer = new ActionPhaseAbilityAnimator();

        /// <summary>
        /// Gets the number of dead player minifigs.
        /// </summary>
        public int NumDeadPlayerMinifigs => PlayerTeam.DeadMinifigs.Count;

        /// <summary>
        /// Gets the number of alive player minifigs.
        /// </summary>
        public int NumAlivePlayerMinifigs => PlayerTeam.ActiveMinifigs.Count;

        /// <summary>
        /// Gets the selected enemy target.
        /// </summary>
        public MinifigAPControllerFrontEnd ManualEnemyTarget
        {
            get
            {
                return manualEnemyTarget;
            }

            private set
            {
                if (EnemyControllers.Contains(value))
                {
                    if (manualEnemyTarget != null)
                    {
                        manualEnemyTarget.Targeted = false;
                    }

                    manualEnemyTarget = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the current target.
        /// </summary>
        public MinifigAPControllerFrontEnd CurrentTarget
        {
            get
            {
                return currentTarget;
            }

            set
            {
                if (currentTarget != null)
                {
                    currentTarget.Targeted = false;
                }

                if (EnemyControllers.Contains(value))
                {
                    ManualEnemyTarget = value;
                    ManualEnemyTarget.Targeted = true;
                }

                currentTarget = value;
            }
        }

        /// <summary>
        /// Gets the list of sorted controllers.
        /// </summary>
        public List<MinifigAPControllerFrontEnd> ControllerQueue = new List<MinifigAPControllerFrontEnd>();

        /// <summary>
        /// Minifigs that are ready to act.
        /// </summary>
        public Queue<MinifigAPController> ReadyFigs = new Queue<MinifigAPController>();

        /// <summary>
        /// Gets the turn manager current turn.
        /// </summary>
        public ActionPhaseTurn CurrentTurn => TurnManager.CurrentTurn;

        /// <summary>
        /// A timer to track how much longer the battle should go on for in pvp.
        /// </summary>
        public TimeChecker PvpTimer { get; } = new TimeChecker(new TimeSchedulerInterval(TimeSpan.FromMinutes(5)));

        /// <summary>
        /// Gets or sets the list if available battle speeds.
        /// </summary>
        public List<float> SpeedOptions { get; set; } = new List<float>() { 1.0f, 2.0f, 3.0f };

        /// <summary>
        /// Gets or set the current speed's index in SpeedOptions.
        /// </summary>
        public int CurrentSpeedIndex { get; set; } = 0;

        /// <summary>
        /// Star's / speed options button.
        /// </summary>
        public bool mCallSettingBtn = false;

        /// <summary>
        /// Builds the lookup that SetActionPhaseState uses. States with no entry, such as None,
        /// Setup, Ticking, AnimatingMinifigDeath and Resetting, only change State and run no
        /// handler.
        /// </summary>
        public ActionPhaseManager()
        {
            this.mStateChangedHandlers = new Dictionary<ActionPhaseState, Action>
            {
                {ActionPhaseState.OpeningSequence, OnOpeningSequenceState},
                {ActionPhaseState.StandardEntrance, OnStandardEntranceState},
                {ActionPhaseState.Beginning, OnBeginningState},
                {ActionPhaseState.AnimatingAbility, OnAnimatingAbilityState},
                {ActionPhaseState.SpawningWave, OnSpawningWaveState},
                {ActionPhaseState.Dialogue, OnDialogueState},
                {ActionPhaseState.Ending, OnEndingState},
            };

            // The null-conditional call means construction still works when no data manager
            // instance exists yet.
            ActionPhaseDataManager.Instance?.ResetTrackingValues();

            mTargetingManager = new TargetingManager(this);
        }

        /// <summary>
        /// Initialize the action phase battle.
        /// Calling this function after the action phase has been initialized will re-start the battle.
        /// </summary>
        public void Init()
        {
            // Set directly rather than through SetActionPhaseState, so a restart is not blocked by
            // the guard that freezes the Ending and Resetting states.
            State = ActionPhaseState.Setup;

            var actionPhaseDataManager = ActionPhaseDataManager.Instance;
            // In sandbox mode a positive configured seed makes the battle's random numbers
            // repeatable. A seed of zero or less falls back to a fresh random generator, the same
            // as outside the sandbox.
            if (SandboxBootstrapper.InSandboxMode)
            {
                var sandboxBootstrapper = SandboxBootstrapper.Instance;
                if (sandboxBootstrapper.RandomSeed > 0)
                    actionPhaseDataManager.SetRandomSeed(sandboxBootstrapper.RandomSeed);
                else
                    actionPhaseDataManager.GenerateNewRandom();
            }
            else
            {
                actionPhaseDataManager.GenerateNewRandom();
            }

            var battleDef = actionPhaseDataManager.CurrentBattle;

            // The base speed starts at the first SpeedOptions entry. The player's saved choice is
            // only stored in CurrentSpeedIndex below and takes effect later, through
            // ApplyInitialBattleSpeed.
            mBattleSpeed = DefaultSpeed;
            // The audio variable is capped: any effective speed of 4 or more is sent as 3, while
            // 1, 2 or 3 pass through unchanged.
            GameSoundManager.Instance?.GlobalAudioActor?.SetVariable("game_speed", BattleSpeed >= 4 ? 3 : BattleSpeed);

            // The arena is created only once. A later Init reuses the existing arena and zone.
            if (BattleArena == null)
            {
                SpawnBattleArena(battleDef.BattleFieldTemplatePath, 0);
            }

            // The saved profile speed is cast to an index. It must fall within SpeedOptions for
            // ApplyInitialBattleSpeed to work.
            CurrentSpeedIndex = (int)PlayerProfile.Instance.BattleSpeed;

            // Asserts that the player team is not empty. OnStandardEntranceState later relies on
            // PlayerControllers having a first entry.
            LogUtils.Assert(actionPhaseDataManager.PlayerQuestTeam.Count > 0, "Cannot start the action phase with no Minifigs assigned");

            BattleStatisticsManager.Instance.BeginLoggingBattle();

            // Wave data and enemy set abilities are prepared before any spawning, because
            // SpawnNextWave and ApplySetAbility read from WaveManager.
            SetUpEnemyMinifigs(battleDef.Waves);
            // Must be created before SpawnMinifigs runs, since every spawned minifig is placed
            // through this node manager.
            PlayerTeamSpawnNodeManager = new SpawnNodeManager(BattleZone.PlayerContainer);
            var team = SpawnMinifigs(actionPhaseDataManager.PlayerQuestTeam, TeamId.Player);
            // A guest minifig, when present, is spawned separately and handed to BattleTeam on its
            // own, apart from the regular player list.
            PlayerTeam = new BattleTeam(team, actionPhaseDataManager.GuestMinifigData != null ? this.SpawnMinifigs(new List<MinifigData>() { actionPhaseDataManager.GuestMinifigData }, TeamId.Player).First() : null);

            // Allies are spawned with TeamId.Ally and added to the player team.
            if (ActionPhaseDataManager.Instance.CurrentBattle.GetAllies() != null)
            {
                PlayerTeam.AddAllies(SpawnAlly());
            }

            // When a set is selected, its ability template object is created under
            // BattleContainer, and the templates it lists become the player's set abilities for
            // this battle.
            if (!string.IsNullOrEmpty(actionPhaseDataManager.CurrentSetSelection))
            {
                var setAbilitiesObject = TemplateUtils.CreateObject(this.BattleContainer, GameDatabase.Instance.TryGetSetItem(actionPhaseDataManager.CurrentSetSelection).SetAbilityTemplate);
                actionPhaseDataManager.CurrentPlayerSetAbilities = setAbilitiesObject.GetComponent<SetAbilitiesComponent>()?.AbilityTemplates;
            }
                // Runs whether or not a set was selected. ApplySetAbility skips whichever side has
                // a null ability list.
                ApplySetAbility();

            // The first wave spawns while State is still Setup. SpawnNextWave therefore neither
            // plays entrance animations nor switches to SpawningWave; OnBeginningState plays the
            // enemies' entrance later.
            SpawnNextWave();

            // The battle does not move past Setup until the loading transition raises StateLoaded.
            // If the current game state is not a GSTransition, no entrance sequence is scheduled
            // from here.
            var transitionState = GameStateManager.Instance.CurrentGameState;
            if (transitionState != null && transitionState is GSTransition)
            {
                GSTransition gsTransition = transitionState as GSTransition;
                gsTransition.StateLoaded += OnActionPhaseLoaded;
            }

            // The match is recorded up front with the interrupt result. ExitBattle and
            // OnPvpTimeExpired record their own results later.
            TrackingEventHelper.CreateMatchPlayedEvent(TRACKING_RESULT.TRACKING_RESULT_INTERRUPT);

            GameSoundManager.Instance.GlobalAudioActor?.SetVariable("game_speed", BattleSpeed >= 4 ? 3 : BattleSpeed);
        }

        /// <summary>
        /// Entering Resetting first freezes SetActionPhaseState, so no late callback can move the
        /// old battle on. A fresh action phase is then loaded through a transition.
        /// </summary>
        public void Reset()
        {
            State = ActionPhaseState.Resetting;
            ActionPhaseDataManager.Instance.Reset();
            var nextChange = GSTransition.Create(GameStateManager.Component.GameObject, new GSActionPhase());
            GameStateManager.Instance.SetCurrentState<GSTransition>(nextChange);
        }

        /// <summary>
        /// Turns the saved speed index into the actual base speed. Setting BattleSpeed raises
        /// BattleSpeedChanged only if the value differs.
        /// </summary>
        public void ApplyInitialBattleSpeed()
        {
            BattleSpeed = SpeedOptions[this.CurrentSpeedIndex];
        }

        /// <summary>
        /// Builds minifig data from the battle's ally component and spawns it on the Ally team.
        /// With no component, an empty list goes to SpawnMinifigs, which then returns an empty
        /// list.
        /// </summary>
        private List<MinifigAPController> SpawnAlly()
        {
            MinifigAllyComponent allyComponent = ActionPhaseDataManager.Instance.CurrentBattle.GetAllies();
            List<MinifigData> data = new List<MinifigData>();

            if (allyComponent != null)
            {
                foreach (MinifigInformation minifigData in allyComponent.AllyMinifigInfo)
                {
                    data.Add(minifigData.ToData());
                }
            }

            return SpawnMinifigs(data, TeamId.Ally);
        }

        /// <summary>
        /// Acts only once: it unsubscribes from the sender before choosing between the cinematic
        /// opening and the standard entrance.
        /// </summary>
        private void OnActionPhaseLoaded(object sender, EventArgs e)
        {
            ((GSTransition)sender).StateLoaded -= OnActionPhaseLoaded;

            // A cinematic intro leads to OnOpeningSequenceState, which plays the intro cutscene.
            // Otherwise the player minifigs play their entrance animation.
            if (ActionPhaseDataManager.Instance.CurrentBattle.CinematicIntro)
            {
                SetActionPhaseState(ActionPhaseState.OpeningSequence);
            }
            else
            {
                SetActionPhaseState(ActionPhaseState.StandardEntrance);
            }

            // Battle audio starts from the ambiance label that is active globally at the moment
            // the battle loads.
            GameAudioLabel audio = World.GetGlobalComponent<GameAmbianceControllerComponent>().currentAudio;
            ActionPhaseAudioController.Instance.EnableAudio(audio.StateLabel, audio.StateValue);
        }

        /// <summary>
        /// Called from CMD. Spawns a battle arena by its template path.
        /// </summary>
        /// <param name="template">The template path.</param>
        /// <param name="zoneIndex">The zone index to display.</param>
        public void SpawnBattleArena(string template, int zoneIndex)
        {
            // BattleContainer must already be set, because the arena is created as its child. The
            // zone index picks which zone of the arena becomes active.
            BattleArena = TemplateUtils.CreateObject(BattleContainer, template);
            BattleArenaComponent arenaScript = BattleArena.GetComponent<BattleArenaComponent>();
            BattleZone = arenaScript.Initialize(zoneIndex);
            var defaultPos = BattleZone.DefaultPosition;
            CameraDirectorComponent.Instance.ResetCameras();
            // A new camera director is created every time an arena spawns, anchored at the zone's
            // default position.
            CameraDirector = new ActionPhaseCameraDirector(this, CameraDirectorComponent.Instance, defaultPos.WorldTransform);
        }

        /// <summary>
        /// Touch input is routed to OnTouchEvent for as long as this component exists. OnDestroy
        /// removes the same handler.
        /// </summary>
        protected override void OnCreate()
        {
            World.GetInputManager().TouchEventCallback += this.OnTouchEvent;
        }

        protected override void OnDestroy()
        {
            World.GetInputManager().TouchEventCallback -= this.OnTouchEvent;
        }

        /// <summary>
        /// Handles touches on the minifigs. While Ticking or automated, a tap selects enemies and
        /// shows name popups, and a held touch opens the info popup. While an ability animates, a
        /// tap only raises OnMinifigTapped. Every other state ignores touch.
        /// </summary>
        private void OnTouchEvent(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs obj)
        {
            // Only touches that land on the bare stage count, so taps on UI elements do not reach
            // the minifigs.
            if (obj.Target != UIRootNode.Instance.Stage)
                return;

            // Automate lets taps through in any state, not only while Ticking.
            if (State == ActionPhaseState.Ticking || Automate)
            {

                var worldPos = World.MainCamera.ScreenToWorld(obj.GlobalPos);

                if (obj.Type == Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.TAP)
                {
                    // Enemies come first, then players, run through CameraDistanceFilter. The
                    // first minifig with any touch collider hit by the ray under the finger wins.
                    MinifigAPControllerFrontEnd minifigTarget = CameraDistanceFilter.ApplyFilter(CameraDirector.ActiveCamera, EnemyControllers.Concat<MinifigAPController>(PlayerControllers)
                        .Select(e => e.GameObject))
                        .Select(g => g.GetComponent<MinifigAPControllerFrontEnd>())
                        .Where(c => c.GameObject.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(worldPos)))
                        .FirstOrDefault();

                    // Only enemies are passed on for target selection. A tapped player minifig
                    // just gets the name popup and the event.
                    if (EnemyControllers.Contains(minifigTarget))
                    {
                        TrySelectMinifig(minifigTarget);
                    }

                    if (minifigTarget != null)
                    {
                        minifigTarget.ShowMinifigNamePopup();
                        OnMinifigTapped?.Invoke(this, minifigTarget);
                    }
                }
                else if (obj.Type == Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.BEGIN)
                {
                    // While a finger is already held on a minifig, no further info popup opens
                    // until the touch ends.
                    if (mHoldingMinifig == true)
                        return;

                    // Same hit test as for a tap, but the result opens the detailed info popup
                    // instead.
                    MinifigAPControllerFrontEnd minifigTarget = CameraDistanceFilter.ApplyFilter(CameraDirector.ActiveCamera, EnemyControllers.Concat<MinifigAPController>(PlayerControllers)
                        .Select(e => e.GameObject))
                        .Select(g => g.GetComponent<MinifigAPControllerFrontEnd>())
                        .Where(c => c.GameObject.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(worldPos)))
                        .FirstOrDefault();


                    // No second info popup is opened while one is already the top popup.
                    if (UIPopupManager.Instance.TopPopup is APMinifigInfoPopupController)
                        return;

                    // Info popups are suppressed during tutorials. mHoldingMinifig blocks further
                    // popups until an END touch clears it.
                    if (minifigTarget != null && TutorialManager.Instance.IsTutorialActive == false)
                    {
                        mHoldingMinifig = true;
                        minifigTarget.ShowMinifigInfoPopup();
                    }
                }
                else if (obj.Type == Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.END)
                {
                    // Releasing the finger re-arms the hold popup for the next BEGIN touch.
                    if (mHoldingMinifig == true)
                        mHoldingMinifig = false;
                }
            }
            else if (State == ActionPhaseState.AnimatingAbility)
            {
                // During ability animation a tap cannot change targets. It only notifies
                // OnMinifigTapped listeners.
                if (obj.Type == Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.TAP)
                {
                    var worldPos = World.MainCamera.ScreenToWorld(obj.GlobalPos);

                    // This hit test checks only each minifig's first touch collider, whereas the
                    // Ticking branch accepts a hit on any of them.
                    MinifigAPControllerFrontEnd minifigTarget = CameraDistanceFilter.ApplyFilter(CameraDirector.ActiveCamera, EnemyControllers.Concat<MinifigAPController>(PlayerControllers)
                        .Select(e => e.GameObject))
                        .Select(g => g.GetComponent<MinifigAPControllerFrontEnd>())
                        .Where(c => c.GameObject.Components.OfType<ITouchCollider>().FirstOrDefault()?.TestLineHit(worldPos) == true)
                        .FirstOrDefault();

                    if (minifigTarget != null)
                    {
                        OnMinifigTapped?.Invoke(this, minifigTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Set when a held touch opens an info popup and cleared on END. While it is set, BEGIN
        /// touches are ignored.
        /// </summary>
        private bool mHoldingMinifig = false;

        /// <summary>
        /// Applies a tapped enemy as the target when targeting rules allow it. If the pick is
        /// refused and taunters are active, every taunter shows a highlight and floating text and
        /// an error sound plays. A null tap behaves the same as a refused one.
        /// </summary>
        private void TrySelectMinifig(MinifigAPControllerFrontEnd minifigTarget)
        {
            if (EnemyControllers.Any())
            {
                // Asks the targeting manager which enemies may be chosen at the moment, for
                // example when taunt restricts the choice.
                List<MinifigAPController> minifigs = mTargetingManager.FindEligibleTargets(new List<MinifigAPController>(EnemyControllers), TargetingManager.TargetingType.AvailableTarget);
 
                // An empty eligible list is treated as no restriction, so any tapped enemy is
                // accepted.
                if (minifigTarget != null && (minifigs.Count == 0 || minifigs.Contains(minifigTarget)))
                {
                    GameSoundManager.Instance.PlaySound("play_combat_target_single");
                    SelectTarget(minifigTarget);
                }
                else if (mTargetingManager.Context.Taunting.Count > 0)
                {
                    // Each taunting minifig highlights its taunt status and shows text above its
                    // head to explain why the tap was refused.
                    foreach (MinifigAPControllerFrontEnd taunting in mTargetingManager.Context.Taunting)
                    {
                        taunting.mStatsBar.HighlightEffectType(StatusEffectType.Taunt);

                        // The screen size is divided by the UI root scale so that the projected
                        // position matches UI coordinates.
                        Vector2 screenSize = taunting.GameObject.World.GetScreenSize() / new Vector2(UIRootNode.Instance.Scale.X, UIRootNode.Instance.Scale.Y);
                        Vector2 screenPos = taunting.GameObject.World.MainCamera.WorldToScreen(taunting.GameObject.WorldPosition + Vector3.Up * 0.25f, screenSize);

                        UIUtils.TextAnimationData textAnim = new UIUtils.TextAnimationData()
                        {
                            Position = screenPos,
                            Offset = new Vector2(0, -190),
                            FontSize = 48,
                            TextColor = ColorUtils.Color32FromRGB(0xFFFFFF, 255),
                            Font = "LuckiestGuy-Regular",
                            StrokeColor = ColorUtils.Color32FromRGB(0x73A9, 255),
                            DurationMS = 900,
                            Scale = new Vector2(0.01f, 0.01f),
                            AnimationArgs = new UserInterface.TweenLiteArgs()
                            {
                                RotationZ = -10,
                                ScaleX = 1,
                                ScaleY = 1,
                                Ease = UserInterface.Easing.Elastic.EaseOut,
                            }
                        };

                        UIUtils.GenerateFloatingText(Game.Localization.ACTIONPHASE.TAUNT, textAnim);
                    }

                    // Played once after all taunters have shown feedback.
                    GameSoundManager.Instance.PlaySound("play_menu_error");
                }
            }
        }

        /// <summary>
        /// Called after a revive. Keeps the current target valid by switching to a random eligible
        /// enemy when the current one can no longer be chosen.
        /// </summary>
        private void RefreshCurrentTargetEligibility()
        {
            if (EnemyControllers.Any())
            {
                List<MinifigAPController> eligibleEnemies = mTargetingManager.FindEligibleTargets(new List<MinifigAPController>(EnemyControllers), TargetingManager.TargetingType.AvailableTarget);
                // CurrentTarget may be null or out of date here. In either case a random eligible
                // enemy is selected.
                if (!eligibleEnemies.Contains(CurrentTarget))
                {
                    SelectTarget(eligibleEnemies.RandomElement());
                }
            }
        }

        /// <inheritdoc/>
        public override void OnUpdate()
        {
            // While the game is paused, turns stop advancing and the PvP timer is neither shown
            // nor checked.
            if (this.mGamePauseMultiplier == 0)
            {
                return;
            }

            // A new turn is started only while Ticking and when no turn is in progress, so turns
            // never overlap.
            if (CurrentTurn == null && State == ActionPhaseState.Ticking)
            {
                TurnManager.Tick();
            }

            // In PvP the HUD timer is refreshed every frame. Once the timer stops running, the
            // battle ends, but only from Ticking or AnimatingAbility, so the entrance and dialogue
            // states are not cut short.
            if (ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp)
            {
                APCombatHudController.Instance?.UpdatePvpTimer(PvpTimer);

                if (State == ActionPhaseState.Ticking || State == ActionPhaseState.AnimatingAbility)
                {
                    if (!PvpTimer.IsRunning())
                    {
                        SetActionPhaseState(ActionPhaseState.Ending);
                    }
                }
            }
        }

        /// <summary>
        /// Sets our currently targetted enemy.
        /// </summary>
        /// <param name="target">The target.</param>
        private void SelectTarget(MinifigAPController target)
        {
            // The turn's manual target is updated only when the selection actually changes.
            // CurrentTarget is reassigned every time, which redraws the Targeted highlight.
            if (ManualEnemyTarget != target)
            {
                ManualEnemyTarget = target as MinifigAPControllerFrontEnd;

                if (CurrentTurn != null)
                {
                    CurrentTurn.ManualEnemyTarget = target;
                }
            }

            // The cast yields null for a controller that is not a front-end one, which makes the
            // current target null.
            CurrentTarget = target as MinifigAPControllerFrontEnd;
        }

        /// <summary>
        /// Sets the target without any eligibility check. CurrentTurn is dereferenced directly, so
        /// a turn must be in progress when this is called.
        /// </summary>
        public void ForceTargetSelect(MinifigAPControllerFrontEnd target)
        {
            ManualEnemyTarget = target;
            CurrentTarget = target;
            CurrentTurn.ManualEnemyTarget = target;

            target.ShowMinifigNamePopup();
            OnMinifigTapped?.Invoke(this, target);
        }

        /// <summary>
        /// Points the current target back at the manual enemy target, for example after
        /// CurrentTarget was temporarily set elsewhere.
        /// </summary>
        public void RefreshTargetOnEnemy()
        {
            CurrentTarget = ManualEnemyTarget;
        }

        /// <summary>
        /// Call this function when any participant has used an ability.
        /// This causes the Action Phase Manager to go into a mode which locks interaction to further abilities until
        /// the ability animation has completed.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Ignored.</param>
        public void AbilityUsed(object sender, EventArgs e)
        {
            SetActionPhaseState(ActionPhaseState.AnimatingAbility);
        }

        public void UpdateAnimationSpeed()
        {
        }

        /// <summary>
        /// Second half of the entrance. It shows the combat HUD, then either resumes ticking on
        /// later waves or, on the first wave, leaves the switch to Ticking to the HUD intro
        /// animation.
        /// </summary>
        private void ResumeAfterEntrance()
        {
            ShowStartingCombatUI();

            // After the first wave no intro animation plays, so ticking resumes straight away.
            if (!WaveManager.IsFirstWave)
            {
                SetActionPhaseState(ActionPhaseState.Ticking);
            }
            else
            {
                // In PvP the countdown interval is read in seconds from the database and the timer
                // is restarted from zero, replacing the 5-minute default.
                if (ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp)
                {
                    ((TimeSchedulerInterval)PvpTimer.TimeScheduler).Interval = TimeSpan.FromSeconds(GameDatabase.Instance.IntervalRefreshTimes["ArenaBattleCountdown"]);
                    PvpTimer.Stop();
                    PvpTimer.Reset();
                    PvpTimer.Start();
                }
            }
        }

        /// <summary>
        /// Puts the speed back to default and clears the pause multiplier, then hides the HUD and
        /// enters Ending. In every path both steps happen; only their order depends on the
        /// end-dialogue check.
        /// </summary>
        public void OnBattleVictory()
        {
            // Restoring the default speed also sets GamePauseMultiplier to 1, so a battle won
            // while paused ends at normal speed.
            if (BattleSpeed != DefaultSpeed)
            {
                GamePauseMultiplier = 1;
                BattleSpeed = DefaultSpeed;
                GameSoundManager.Instance.PlaySound("play_speed_down_to_1");
            }

            // Campaign and event battles with an end-of-battle dialogue key enter Ending before
            // the HUD is hidden. Every other battle hides the HUD first.
            if (ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.None ||
                ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Event)
            {
                int battleIndex = ActionPhaseDataManager.Instance.CurrentBattleIndex;
                var apManager = ActionPhaseDataManager.Instance;
                if (apManager != null)
                {
                    var battleDef = apManager.CurrentBattle;
                    var chapterData = PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData(apManager.CurrentCampaign.CampaignId, apManager.CurrentChapterIndex);

                    if (!string.IsNullOrWhiteSpace(battleDef.OnBattleEndDialogueKey))
                    {
                        SetActionPhaseState(ActionPhaseState.Ending);
                        APCombatHudController.Instance?.HideAllUI(false);
                        return;
                    }
                }
            }

            // Ending is ignored if the state is already Ending or Resetting, so a repeated victory
            // call does nothing more.
            APCombatHudController.Instance?.HideAllUI(false);
            SetActionPhaseState(ActionPhaseState.Ending);
        }

        /// <summary>
        /// Call this to allow a minifigure to use their assigned ability.
        /// </summary>
        /// <param name="user">The minifigure performing the ability.</param>
        /// <param name="ability">The ability to be used.</param>
        public void UseAbility(MinifigAPControllerFrontEnd user, AbilityComponent ability)
        {
            CurrentTurn?.UseAbility(user, ability, manualEnemyTarget);
        }

        /// <summary>
        /// Call this to proc a passive ability
        /// </summary>
        public override void ProcPassive(MinifigAPController user, AbilityComponent ability, AbilityTrigger trigger, MinifigAPController triggerController = null)
        {
            // Disabled or stunned minifigs never trigger passives.
            if (!user.GameObject.Enabled) return;
            if (user.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stun)) return;

            // The teammate list is a copy, so adding dead minifigs below does not change the
            // team's own list.
            List<MinifigAPController> userTeammates = GetTeammates(user.TeamType).ToList();
            // Ally-death passives also see dead teammates that will revive, so effects can reach
            // them.
            if (trigger == AbilityTrigger.OnAllyDeath)
            {
                var deadMinifigs = user.IsPlayerTeam ?
                    PlayerTeam.DeadMinifigs.Where(f => f.WillRevive) :
                    EnemyTeam.DeadMinifigs.Where(f => f.WillRevive);

                if (deadMinifigs.Any())
                {
                    userTeammates.AddRange(deadMinifigs);
                }
            }

            // The user's opponents are passed as the triggering side's teammates.
            List<MinifigAPController> triggersTeammates = user.IsPlayerTeam ? GetTeammates(TeamId.Enemy).ToList() : GetTeammates(TeamId.Player).ToList();
            // An explicit trigger controller is used when given. Otherwise the current turn's
            // attacker is the victim, and that is null when no turn is running.
            MinifigAPController triggersVictim = triggerController ?? CurrentTurn?.Attacker;

            AbilityScriptResult abilityResult = ability.AbilityScript.UseAbility(user, triggersVictim, userTeammates, triggersTeammates, trigger);

            AbilityReport abilityReport = abilityResult.CalculateReport();

            // A passive whose script produced an empty report plays no animation and triggers no
            // completion callback.
            if (abilityReport.IsEmpty()) return;

            // Only turn-start passives report completion. The user's CurrentPassive is stored so
            // that OnPassiveComplete can unsubscribe and notify the turn.
            if (trigger == AbilityTrigger.OnTurnStart)
            {
                ability.Controller.OnSequenceComplete += OnPassiveComplete;
                user.CurrentPassive = ability as AbilityPassiveComponent;
            }

            // Debug aid: the passive's title floats above the user when DebugDisplayPassives is on
            // and UI settings exist.
            if (DebugDisplayPassives && ability.UISettings != null)
            {
                (user as MinifigAPControllerFrontEnd).GenerateFloatingText(ability.UISettings.Title);
            }

            // The report must be handed to the ability controller before Play, because the
            // animation plays that report.
            ability.Controller.Init(abilityReport, this);
            ability.Controller.Play();
        }

        /// <summary>
        /// Call this when a passive's animation is concluded.
        /// </summary>
        /// <param name="user">The user.</param>
        private void OnPassiveComplete(MinifigAPController user)
        {
            // Depends on user.CurrentPassive still being the passive set in ProcPassive. Clearing
            // it afterwards lets the next turn-start passive register.
            user.CurrentPassive.Controller.OnSequenceComplete -= OnPassiveComplete;
            user.CurrentPassive = null;

            if (CurrentTurn != null)
            {
                CurrentTurn.OnTurnStartPassiveComplete(user);
            }
        }

        /// <summary>
        /// Call this to stop cutscene state progression.
        /// </summary>
        private void OnOpeningSequenceComplete()
        {
            // Removes the intro cutscene object before the battle continues.
            World.GetActiveComponent<ActionPhaseCutsceneAnimator>().GameObject.Destroy();

            // If no front-end minifig sits under the player container, each player minifig is
            // moved back onto its spawn node's parent with the node's local transform.
            if (BattleZone.PlayerContainer.EnumerateRecursively(obj => obj.GetComponent<MinifigAPControllerFrontEnd>() != null).Count() == 0)
            {
                for (int i = 0; i < PlayerControllers.Count; i++)
                {
                    GameObject minifigGameObject = PlayerControllers[i].GameObject;
                    GameObject targetSpawnNode = PlayerTeamSpawnNodeManager.GetMinifigsNode(PlayerControllers[i] as MinifigAPControllerFrontEnd).SpawnNode;
                    if (targetSpawnNode != null)
                    {
                        minifigGameObject.Parent = targetSpawnNode.Parent;
                        minifigGameObject.LocalTransform = targetSpawnNode.LocalTransform;
                    }
                }
            }

            // From Beginning, OnBeginningState brings in the enemies.
            SetActionPhaseState(ActionPhaseState.Beginning);
        }

        /// <summary>
        /// Call from ability statistics to work with passives.
        /// </summary>
        /// <param name="report">The report generated after the AbilityScript has finished.</param>
        public void OnAbilityActivated(AbilityReport report)
        {
            CurrentTurn?.OnAbilityActivated(report);
        }

        /// <summary>
        /// Called when an ability has been applied.
        /// </summary>
        /// <param name="minifig">The target.</param>
        /// <param name="effectType">The effect modifier.</param>
        /// <param name="removed"><c>true</c> if the effect is being removed.</param>
        public void OnForcedTargetActivated(MinifigAPController minifig, AbilityEffectModifier effectType, bool removed = false)
        {
            // Only enemy minifigs affect the player's manual target.
            if (EnemyControllers.Contains(minifig))
            {
                if (!removed) //Check if it's an add
                {
                    // A new taunter takes the target unless the current manual target is already
                    // taunting. Example: targeting a taunting A when B gains taunt keeps A.
                    if (effectType == AbilityEffectModifier.Taunt && !manualEnemyTarget.EffectsManager.HasActiveEffect(AbilityEffectModifier.Taunt))
                    {
                        SelectTarget(minifig);
                    }

                    // A manual target that has just gone into stealth is dropped in favour of a
                    // random eligible enemy.
                    if (effectType == AbilityEffectModifier.Stealth && manualEnemyTarget.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stealth))
                    {
                        SelectTarget(mTargetingManager.FindEligibleTargets(EnemyControllers.ToList(), TargetingManager.TargetingType.AvailableTarget).RandomElement() as MinifigAPControllerFrontEnd);
                    }
                }
                else // Check if it's a remove
                {
                    // When taunt ends on the current manual target, the target is kept if that
                    // minifig is still eligible. Otherwise a random eligible enemy replaces it.
                    if (effectType == AbilityEffectModifier.Taunt && manualEnemyTarget == minifig)
                    {
                        var eligibleList = mTargetingManager.FindEligibleTargets(EnemyControllers.ToList(), TargetingManager.TargetingType.AvailableTarget);
                        if (eligibleList.Contains(minifig)) return;
                        SelectTarget(eligibleList.RandomElement() as MinifigAPControllerFrontEnd);
                    }
                }
            }
        }

        /// <summary>
        /// Listens to the kill event of minifigures.
        /// Removes the minifigure from the targeting queue.
        /// </summary>
        public override void OnMinifigKilled(object sender, MinifigAPController controller)
        {
            // Each dead minifig is taken out of the sorted controller queue and the ready queue
            // before the team bookkeeping runs.
            var minifig = controller as MinifigAPControllerFrontEnd;

            ControllerQueue.Remove(minifig);

            // Queue has no removal by value, so the queue is rebuilt from a list without the dead
            // minifig, keeping the order of the rest.
            if (ReadyFigs.Contains(minifig))
            {
                var readyFigs = new List<MinifigAPController>(ReadyFigs);
                readyFigs.Remove(minifig);
                ReadyFigs = new Queue<MinifigAPController>(readyFigs);
            }

            // Killing an enemy lowers the wave's remaining count and updates the audio and HUD
            // indicators.
            if (EnemyControllers.Contains(minifig))
            {
                EnemyTeam.Kill(minifig);

                WaveManager.RemainingEnemies--;

                // Percent of enemies still alive. Example: 3 remaining of 4 total gives 75.
                float completionPercent = (float)WaveManager.RemainingEnemies / WaveManager.TotalEnemies * 100;
                GameSoundManager.Instance.GlobalAudioActor.SetVariable("enemies_left", completionPercent);
                APCombatHudController.Instance?.UpdateEnemiesRemaining();

                // The wave is cleared. The battle waits in AnimatingMinifigDeath for the last
                // death animation before the turn manager resolves the end of the turn.
                if (WaveManager.RemainingEnemies == 0)
                {
                    SetActionPhaseState(ActionPhaseState.AnimatingMinifigDeath);

                    CameraDirector.ShakeCamera();

                    // Caps the wait. A death clip longer than 1500 ms is cut short by a timer; a
                    // shorter one is waited out through its animation-end event.
                    const float MAX_DELAY_MS = 1500;
                    var clips = minifig.AnimationController.GetAnimationDuration("battle_die");
                    GameTask task = null;

                    if (clips > MAX_DELAY_MS)
                        task = new WaitForTimeTask(MAX_DELAY_MS);
                    else
                        task = new ListenToAnimationEndEventTask(minifig.GameObject);

                    // The completion callback checks the state again, so a state change made in
                    // the meantime suppresses the end-of-turn step.
                    GameTaskUtils.Run(task,
                        () =>
                        {
                            OnAnimatingMinifigDeathComplete();
                        }
                    );
                }
            }
            else
            {
                PlayerTeam.Kill(minifig);
            }

            // If the dead minifig was the manual target, the first eligible enemy takes over. With
            // no eligible enemy, the target is set to null.
            if (minifig == manualEnemyTarget)
            {
                var enemies = mTargetingManager.FindEligibleTargets(EnemyControllers.ToList(), TargetingManager.TargetingType.AvailableTarget);
                if (enemies.Count > 0) SelectTarget(enemies.First());
                else ManualEnemyTarget = null;
            }
        }

        /// <summary>
        /// Call this once a minifigures kill animation has finished.
        /// </summary>
        private void OnAnimatingMinifigDeathComplete()
        {
            // Goes ahead only if nothing else changed the state during the wait. Passing through
            // None lets the turn manager decide the next state, such as another wave or the
            // ending.
            if (State == ActionPhaseState.AnimatingMinifigDeath)
            {
                SetActionPhaseState(ActionPhaseState.None);
                TurnManager.ResolveEndOfTurnState();
            }
        }

        /// <summary>
        /// Spawns each minifig passed in, and adds their controllers to the container.
        /// </summary>
        /// <param name="minifigs">List of minifigs that will battle.</param>
        /// <param name="teamId">The team the minifig belongs to.</param>
        public List<MinifigAPController> SpawnMinifigs(List<MinifigData> minifigs, TeamId teamId)
        {
            // Arena and zone must exist before any minifig spawns, because the container comes
            // from BattleZone.
            LogUtils.Assert(BattleArena != null, "BattleContainer object has not been set");

            var controllers = new List<MinifigAPController>();

            // Enemy minifigs go into the enemy container; Player and Ally minifigs go into the
            // player container.
            var container = teamId == TeamId.Enemy ? BattleZone.EnemyContainer : BattleZone.PlayerContainer;
            // Returns an empty list without spawning when the zone has no matching container.
            if (container == null) return controllers;

            var minifigManagerScript = MinifigManagerComponent.Instance;
            LogUtils.Assert(minifigManagerScript != null, "Minifig manager is null when trying to spawn Minifigs");

            for (int i = 0; i < minifigs.Count; ++i)
            {
                MinifigData storedMinifigData = minifigs[i];
                LogUtils.Assert(storedMinifigData != null, $"Minifig data at index {i} was found to be null while instantiating {teamId.ToString()} team");

                var gameObject = minifigManagerScript.SpawnMinifig(container, storedMinifigData);
                var component = gameObject.AddComponent<MinifigAPControllerFrontEnd>();
                TweenTransformAction actionComponent = gameObject.AddComponent<TweenTransformAction>();

                // Every minifig spawned here is placed through the player team's spawn node
                // manager, whatever its team.
                MinifigSpawnNode node = PlayerTeamSpawnNodeManager.GetAvailableNodeAtLocation(storedMinifigData.SpawnLocation);
                if (node != null)
                {
                    node.SetMinifig(component);
                }
                else
                {
                    // If the requested node is taken, the first free node is used instead. If none
                    // is free, the error is logged and the minifig is still added, without a spawn
                    // node.
                    LogUtils.Error("Trying to spawn a minifig into an occupied spawn node. Location: " + storedMinifigData.SpawnLocation.ToString() + ". Defaulting to First available.");
                    node = PlayerTeamSpawnNodeManager.GetAvailableNodeAtLocation(NodeSpawnLocation.FirstAvailable);
                    if (node != null)
                    {
                        node.SetMinifig(component);
                    }
                    else
                    {
                        LogUtils.Error("Trying to spawn a minifig into already full spawn nodes");
                    }
                }

                // Every spawned minifig joins ControllerQueue, which later drives stats bar
                // visibility and hiding at battle end.
                ControllerQueue.Add(component);

                controllers.Add(component);
                // Kill, revive and critical-hit events are hooked before OnInitialize, so events
                // raised during initialization are already handled.
                component.OnMinifigKilled += OnMinifigKilled;
                component.OnMinifigRevived += OnMinifigRevived;
                component.OnTakeCritical += OnCriticalHit;
                component.OnInitialize(storedMinifigData, teamId);
            }

            return controllers;
        }

        /// <summary>
        /// Any critical hit shakes the battle camera.
        /// </summary>
        private void OnCriticalHit(object sender, MinifigAPController e)
        {
            CameraDirector.ShakeCamera();
        }

        /// <summary>
        /// Gives set abilities to each current player controller and to the enemy waves. A null
        /// template list for either side skips that side.
        /// </summary>
        private void ApplySetAbility()
        {
            List<string> playerAbilityTemplates = ActionPhaseDataManager.Instance.CurrentPlayerSetAbilities;
            if (playerAbilityTemplates != null)
            {
                foreach (MinifigAPController controller in PlayerControllers)
                {
                    // The set ID is logged to the statistics once per player controller, inside
                    // the loop.
                    controller.AbilitiesComponent.GiveSetAbility(playerAbilityTemplates, ActionPhaseDataManager.Instance.CurrentSetSelection, false);
                    BattleStatisticsManager.Instance.AddSetId(TeamId.Player, ActionPhaseDataManager.Instance.CurrentSetSelection);
                }
            }

            // Enemy set abilities were loaded by SetUpEnemyMinifigs. WaveManager applies them to
            // its wave minifigs.
            List<string> enemyAbilityTemplates = ActionPhaseDataManager.Instance.CurrentEnemySetAbilities;
            if (enemyAbilityTemplates != null)
            {
                WaveManager.ApplySetAbilities(enemyAbilityTemplates, ActionPhaseDataManager.Instance.CurrentBattle.EnemySetId, true);
                BattleStatisticsManager.Instance.AddSetId(TeamId.Enemy, ActionPhaseDataManager.Instance.CurrentBattle.EnemySetId);
            }
        }

        /// <summary>
        /// Returns true only when the wave trigger fires and a wave is actually spawned. Without a
        /// trigger, or with no waves left, it returns false.
        /// </summary>
        public bool CheckNextWaveTriggerAndSpawn()
        {
            if (WaveManager.CheckNextWaveTrigger())
                return SpawnNextWave();
            
            return false;
        }

        /// <summary>
        /// Gets the next available wave, spawns enemies and adds their controllers to our container.
        /// </summary>
        private bool SpawnNextWave()
        {
            // A null next wave means no waves remain, and nothing changes.
            var nextWave = WaveManager.GetNextWave();
            if (nextWave == null)
            {
                return false;
            }

            LogUtils.Assert(nextWave.Count > 0, "Trying to spawn a wave with no enemies");

            var controllers = new List<MinifigAPController>();
            // Enemies still alive from the previous wave are carried over, so the new BattleTeam
            // holds both old and new enemies.
            EnemyTeam?.ActiveMinifigs
                ?.ForEach(c => controllers.Add(c));

            var container = BattleZone.EnemyContainer;

            for (int i = 0; i < nextWave.Count; ++i)
            {
                var minifigFront = nextWave[i].Item1;

                // The wave minifigs already exist; here they are parented into the enemy container
                // and bound to spawn nodes.
                minifigFront.GameObject.Parent = container;

                NodeSpawnLocation spawnLocation = nextWave[i].Item2;
                minifigFront.SpawnNode = spawnLocation;
                // Enemy nodes come from the wave manager's own spawn node manager, not the player
                // one.
                MinifigSpawnNode spawnNode = WaveManager.SpawnNodeManager.GetAvailableNodeAtLocation(spawnLocation);
                if (spawnNode != null)
                {
                    spawnNode.SetMinifig(minifigFront);

                    ControllerQueue.Add(minifigFront);

                    controllers.Add(minifigFront);
                    minifigFront.OnMinifigKilled += OnMinifigKilled;
                    minifigFront.OnMinifigRevived += OnMinifigRevived;
                    minifigFront.OnTakeCritical += OnCriticalHit;
                    minifigFront.OnTrySelectMinifig += TrySelectMinifig;
                    // this must be set LAST OR SET VISIBLE
                    minifigFront.GameObject.Enabled = true;

                    // During Setup and Beginning the entrance is played by OnBeginningState for
                    // all enemies, so only waves spawned mid-battle play it here.
                    if (State != ActionPhaseState.Setup && State != ActionPhaseState.Beginning)
                        minifigFront.PlayAnimation("battle_enter", false);
                }
                else
                {
                    // A minifig with no free node is logged. It is left out of the team, the queue
                    // and the event hooks, and it is not enabled.
                    LogUtils.Error("Spawn Node " + nextWave[i].Item2.ToString() + " was not available!");
                }
            }

            // Replaces the enemy team. Its active list is the carried-over enemies plus the newly
            // placed ones.
            EnemyTeam = new BattleTeam(controllers);

            // Mid-battle waves switch to SpawningWave, which waits for the entrances or plays the
            // wave's sequence before ticking resumes.
            if (State != ActionPhaseState.Setup)
            {
                SetActionPhaseState(ActionPhaseState.SpawningWave);
            }

            return true;
        }

        /// <summary>
        /// Listens to the Minifig Revived event.
        /// </summary>
        /// <param name="minifig">The revived Minifig.</param>
        public override void OnMinifigRevived(object sender, MinifigAPController minifig)
        {
            // Revived minifigs rejoin ControllerQueue, but not ReadyFigs.
            ControllerQueue.Add(minifig as MinifigAPControllerFrontEnd);

            // The revived minifig is restored in whichever team contains it. An enemy also raises
            // the remaining count, undoing the decrement made in OnMinifigKilled.
            bool control = PlayerTeam.Contains(minifig);
            bool enemy = EnemyTeam.Contains(minifig);
            if (control || enemy)
            {
                BattleTeam team = control ? PlayerTeam : EnemyTeam;
                team.Revive(minifig);

                if (enemy)
                {
                    WaveManager.RemainingEnemies++;
                    APCombatHudController.Instance?.UpdateEnemiesRemaining();
                }

                // A revive can change taunt or eligibility, so the selected target is checked
                // again.
                RefreshCurrentTargetEligibility();
            }
        }

        /// <inheritdoc/>
        public override void HandleAssist(MinifigAPController controller, double damagePercent)
        {
            CurrentTurn?.HandleAssist(controller, (float)damagePercent);
        }

        /// <inheritdoc/>
        public override void HandleRandomTargetAssist(MinifigAPController controller, double damagePercent)
        {
            // Assists a random eligible minifig on the controller's opposing team. When the random
            // pick is null, no assist happens.
            MinifigAPController target;

            if (controller.IsPlayerTeam)
            {
                target = mTargetingManager.FindEligibleTargets(EnemyControllers.ToList(), TargetingManager.TargetingType.AvailableTarget).RandomElement();
            }
            else
            {
                target = mTargetingManager.FindEligibleTargets(PlayerControllers.ToList(), TargetingManager.TargetingType.AvailableTarget).RandomElement();
            }

            if (target != null)
                CurrentTurn?.HandleAssist(controller, (float)damagePercent, target);
        }
        /// <inheritdoc/>
        public override void HandleBonusAttack(MinifigAPController controller, double damagePercent)
        {
            CurrentTurn?.HandleBonusAttack(controller, (float)damagePercent);
        }


        /// <inheritdoc/>
        public override void HandleCounter(MinifigAPController controller, double damagePercent)
        {
            CurrentTurn?.HandleCounter(controller, (float)damagePercent);
        }

        /// <inheritdoc/>
        public override void HandleAuxCounter(MinifigAPController controller, double damagePercent)
        {   
            // Counters the last minifig that attacked the controller's side, as stored in Context.
            // With none stored, nothing happens.
            MinifigAPController target; 

            // Any team other than Player, such as Ally, counts as the enemy side here and uses the
            // last player attacker.
            if (controller.TeamType == TeamId.Player)
            {
                target = Context.LastAttackerEnemy; 
            }
            else
            {  
                target = Context.LastAttackerPlayer; 
            }

            if (target != null)
                CurrentTurn?.HandleCounter(controller, (float)damagePercent, target);
        }

        /// <summary>
        /// Setup the enemy wave data.
        /// </summary>
        public void SetUpEnemyMinifigs(List<EnemyWave> waves)
        {
            // A non-empty enemy set ID loads that set's ability templates from a created template
            // object. With no set ID, the enemy set abilities are cleared.
            string EnemySetID = ActionPhaseDataManager.Instance.CurrentBattle.EnemySetId;
            if (EnemySetID != null && EnemySetID.Any())
            {
                var setItem = GameDatabase.Instance.TryGetSetItem(EnemySetID);
                var setAbilityTemplate = setItem.SetAbilityTemplate;
                // A set with no ability template leaves CurrentEnemySetAbilities as it was.
                if (setAbilityTemplate != null && setAbilityTemplate.Any())
                {
                    var setAbilitiesObject = TemplateUtils.CreateObject(this.BattleContainer, setItem.SetAbilityTemplate);
                    ActionPhaseDataManager.Instance.CurrentEnemySetAbilities = setAbilitiesObject.GetComponent<SetAbilitiesComponent>()?.AbilityTemplates;
                }
            }
            else
            {
                ActionPhaseDataManager.Instance.CurrentEnemySetAbilities = null;
            } 
                
            // Called from Init before SpawnNextWave, which needs the waves in place.
            WaveManager.Initialize(waves);
        }

        #region State Handling

        /// <summary>
        /// Plays the intro cutscene, after the wave's dialogue when the wave has one. The
        /// cutscene's Completed event leads to OnOpeningSequenceComplete and then Beginning.
        /// </summary>
        private void OnOpeningSequenceState()
        {
            if (WaveManager.CurrentWaveHasDialogue())
            {
                WaveManager.DisplayDialogue(s =>
                {
                    // After dialogue, a missing template path is logged and no cutscene plays, so
                    // nothing moves the state on from here.
                    if (string.IsNullOrWhiteSpace(CutSceneSequencerTemplate))
                    {
                        LogUtils.Error("Trying to initialize CutsceneSequencer without path set.");
                    }
                    else
                    {
                        ActionPhaseCutsceneAnimator cutsceneAnimator = TemplateUtils.CreateObject(GameObject, CutSceneSequencerTemplate).GetComponent<ActionPhaseCutsceneAnimator>();
                        cutsceneAnimator.Completed += (sender, e) => OnOpeningSequenceComplete();
                        cutsceneAnimator.SetupSequence(CutsceneSequenceId.PlayerIntro);
                        cutsceneAnimator.Play();
                        GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_battle_intro");

                    }
                });
            }
            else
            {
                // Without dialogue the template path is used directly and the battle-intro audio
                // state is not set.
                ActionPhaseCutsceneAnimator cutsceneAnimator = TemplateUtils.CreateObject(GameObject, CutSceneSequencerTemplate).GetComponent<ActionPhaseCutsceneAnimator>();
                cutsceneAnimator.Completed += (sender, e) => OnOpeningSequenceComplete();
                cutsceneAnimator.SetupSequence(CutsceneSequenceId.PlayerIntro);
                cutsceneAnimator.Play();
            }
        }

        /// <summary>
        /// Moves the camera home and plays the player minifigs' entrance. Completion is taken from
        /// the first player minifig's clipEnd animation event.
        /// </summary>
        private void OnStandardEntranceState()
        {
            CameraDirector.MoveToDefaultPosition();

            // Requires at least one player controller; Init asserts this.
            var firstMinifig = PlayerControllers.First() as MinifigAPControllerFrontEnd;
            var animationBindingComponent = firstMinifig.GameObject.GetComponent<RuntimeAnimationBinderComponent>();
            if (animationBindingComponent != null)
            {
                // Declared before it is assigned so the lambda can remove itself after the first
                // clipEnd, which keeps OnEntranceAnimationComplete from running twice.
                AnimatorEventHandler handler = null;
                handler = (s, e) =>
                {
                    if (e.Name == "clipEnd")
                    {
                        ((GameObject)s).GetComponent<RuntimeAnimationBinderComponent>().EventHandlers -= handler;
                        OnEntranceAnimationComplete();
                    }
                };

                // Subscribed before the animations start, so an early clipEnd is not missed.
                // Without a RuntimeAnimationBinderComponent no entrance plays and nothing advances
                // the state from here.
                animationBindingComponent.EventHandlers += handler;

                //player battle_enter here
                PlayerControllers.ForEach(controller =>
                {
                    (controller as MinifigAPControllerFrontEnd).PlayAnimation("battle_enter", false);
                });
            }
        }

        /// <summary>
        /// Area-of-effect anchor for a team. Player and Ally both resolve to the player container's
        /// child named AoENode.
        /// </summary>
        public GameObject GetAOENode(TeamId teamID)
        {
            GameObject team = teamID == TeamId.Player ? BattleZone.PlayerContainer : BattleZone.EnemyContainer;
            return team.GetChildByName("AoENode");
        }

        /// <summary>
        /// Shows the settings button, enables and animates every enemy, then waits on the first
        /// enemy's animation end before OnEntranceAnimationComplete.
        /// </summary>
        private void OnBeginningState()
        {
            // Enables the star and speed settings button until ItsTheFinalCountdown turns it off.
            mCallSettingBtn = true;
            CameraDirector.MoveToDefaultPosition();

            //enemies battle_enter here
            EnemyControllers.ForEach(c =>
            {
                var minifigFront = c as MinifigAPControllerFrontEnd;
                minifigFront.GameObject.Enabled = true;
                minifigFront.PlayAnimation("battle_enter", false);
            });

            // Needs at least one enemy; the first wave spawned in Init provides it.
            GameTaskUtils.Run(new ListenToAnimationEndEventTask(EnemyControllers.First().GameObject), OnEntranceAnimationComplete);
        }

        /// <summary>
        /// Without a wave sequence, waits on whichever enemy is playing the longest battle_enter.
        /// With one, plays it instead.
        /// </summary>
        private void OnSpawningWaveState()
        {
            // CurrentWaveSequence is read twice; a non-null sequence is played in the else branch.
            if (WaveManager.CurrentWaveSequence() == null)
            {
                MinifigAPControllerFrontEnd longestAnimator = null;
                EnemyControllers.ForEach(c =>
                {
                    MinifigAPControllerFrontEnd gameObject = c as MinifigAPControllerFrontEnd;
                    var name = gameObject.AnimationController.CurrentAnimationName;
                    
                    if (name == "battle_enter")
                    {
                        // Keeps the enemy whose current animation is longest. Example: lengths 1.2
                        // and 1.8 pick the 1.8 one, so ticking resumes only after every entrance
                        // has finished.
                        if (longestAnimator == null || gameObject.AnimationController.CurrentAnimationLength > longestAnimator.AnimationController.CurrentAnimationLength)
                        {
                            longestAnimator = gameObject;
                        }
                    }
                });

                // If no enemy is in battle_enter, no completion task is scheduled here.
                if (longestAnimator != null)
                {
                    GameTaskUtils.Run(new ListenToAnimationEndEventTask(longestAnimator.GameObject), OnEntranceAnimationComplete);
                }
            }

            else
            {
                WaveManager.CurrentWaveSequence().Play();
            }
        }

        /// <summary>
        /// Ability buttons stay disabled while an ability animates.
        /// </summary>
        private void OnAnimatingAbilityState()
        {
            APCombatHudController.Instance?.DisableAbilities();
        }

        /// <summary>
        /// Tries to drop the manual enemy target during dialogue; the setter only accepts values
        /// found among the enemies.
        /// </summary>
        private void OnDialogueState()
        {
            ManualEnemyTarget = null;
        }

        /// <summary>
        /// Waits for the connection to reach Running. It then unsubscribes, closes the reconnect
        /// popup if it is topmost and plays the ending.
        /// </summary>
        private void OnTorNetStateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.NewState == LorsaRa.ClientServerInterface.State.Running)
            {
                TorNetServerManager.Instance.StateChangedEvent -= OnTorNetStateChanged;
                connectionLostPopup.PopIfTopmost(true);
                ItsTheFinalCountdown();
            }
        }

        /// <summary>
        /// One popup instance is reused every time Ending waits for the server connection.
        /// </summary>
        private ConnectionLostPopupController connectionLostPopup = new ConnectionLostPopupController();

        /// <summary>
        /// The ending sequence plays only while connected. Otherwise a reconnect popup without
        /// buttons is shown and the ending waits for OnTorNetStateChanged.
        /// </summary>
        private void OnEndingState()
        {
            // Compares against the client-server Running state.
            if (TorNetServerManager.Instance.CurrentState == LorsaRa.ClientServerInterface.State.Running)
            {
                ItsTheFinalCountdown();
            }
            else
            {
                // Buttons are hidden so the player cannot leave the popup before the connection
                // returns.
                connectionLostPopup.PushOnTop();
                connectionLostPopup.SetButtonVisibility(false);
                connectionLostPopup.SetTitle(Game.Localization.ENTRY.NET_RECONNECTING);
                connectionLostPopup.SetDescription(Game.Localization.ENTRY.NET_RECONNECTING_DESC);
                TorNetServerManager.Instance.StateChangedEvent += OnTorNetStateChanged;
            }
        }

        /// <summary>
        /// Hides all battle UI and stats, closes the pause popup, then plays the victory or defeat
        /// cutscene and sets the matching audio state.
        /// </summary>
        private void ItsTheFinalCountdown()
        {
            ActionPhaseAudioController.Instance?.DisableAudio();
            APCombatHudController.Instance?.HideAllUI(false);
            // Every minifig ever queued, not only the living ones, has its stats hidden.
            ControllerQueue.ForEach(f => f.HideStats());
            (GameStateManager.Instance?.CurrentGameState as GSActionPhase)?.ForceClosePausePopup();
            mCallSettingBtn = false;

            ActionPhaseCutsceneAnimator cutsceneAnimator = TemplateUtils.CreateObject(GameObject, CutSceneSequencerTemplate).GetComponent<ActionPhaseCutsceneAnimator>();
            // Victory needs both no remaining enemies and the final wave. Example: clearing wave 2
            // of 3 still counts as defeat here.
            CutsceneSequenceId sequence = WaveManager.RemainingEnemies == 0 && WaveManager.IsFinalWave ? CutsceneSequenceId.Victory : CutsceneSequenceId.Defeat;

            cutsceneAnimator.SetupSequence(sequence);
            cutsceneAnimator.Play();

            if (WaveManager.RemainingEnemies == 0 && WaveManager.IsFinalWave)
            {
                GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_win");
            }                
            else
            {
                GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_lose");

                // On defeat each living enemy is snapped back to its spawn node's local position
                // before the cutscene.
                foreach (MinifigAPController enemyController in EnemyTeam.ActiveMinifigs)
                {
                    enemyController.SpawnNodeRef.MinifigOnNode.GameObject.LocalPosition = enemyController.SpawnNodeRef.SpawnNode.LocalPosition;
                }
            }

            // Both target references are cleared so no highlight remains over the cutscene.
            CurrentTarget = ManualEnemyTarget = null;
        }

        #endregion

        /// <summary>
        /// Call this to update the state of the action phase battle.
        /// Some state handling has special handling inside this function, such as checks which call a function.
        /// </summary>
        /// <param name="state">The </param>
        public void SetActionPhaseState(ActionPhaseState state)
        {
            // Re-entering the current state runs no handler. Ending and Resetting are final: once
            // in either, every later request is ignored until Init sets State again.
            if (State != state && State != ActionPhaseState.Resetting && State != ActionPhaseState.Ending)
            {
                State = state;

                // Handlers run after State is updated, so they read the new state.
                if (mStateChangedHandlers.TryGetValue(state, out Action action))
                {
                    action.Invoke();
                }
            }
        }

        /// <summary>
        /// Shared completion point for every entrance: player entrance, enemy entrance and wave
        /// spawn. It readies both teams, fixes the manual target and shows any wave dialogue before
        /// ResumeAfterEntrance.
        /// </summary>
        public void OnEntranceAnimationComplete()
        {
            // A late animation callback after the battle has ended is ignored.
            if (State == ActionPhaseState.Ending) 
            {
                return;
            }

            // After the player entrance, the only step is Beginning, which starts the enemy
            // entrance and calls back here once it is done.
            var newState = State == ActionPhaseState.StandardEntrance ? ActionPhaseState.Beginning : ActionPhaseState.Ticking;
            if (newState == ActionPhaseState.Beginning)
            {
                SetActionPhaseState(newState);
                return;
            }
            // Reached in Beginning, this readies the player minifigs for the first time. After
            // later waves their stats are only refreshed.
            if (State == ActionPhaseState.StandardEntrance || State == ActionPhaseState.Beginning)
            {
                PlayerControllers.ForEach(f => f.Ready());
            }
            else
            {
                PlayerControllers.ForEach(c => (c as MinifigAPControllerFrontEnd).RefreshStats());
            }

            // If the manual target is no longer eligible, a random eligible enemy replaces it.
            // With no eligible enemies the old target stays.
            List<MinifigAPController> eligibleTargets = mTargetingManager.FindEligibleTargets(new List<MinifigAPController>(EnemyControllers), TargetingManager.TargetingType.AvailableTarget);
            if (eligibleTargets != null && eligibleTargets.Any())
            {
                if (!eligibleTargets.Contains(ManualEnemyTarget))
                {
                    ManualEnemyTarget = eligibleTargets.RandomElement() as MinifigAPControllerFrontEnd;
                }
            }

            // Enemies are readied on every pass, which includes newly spawned wave enemies.
            EnemyControllers.ForEach(controller => controller.Ready());

            var actionPhaseDataMgr = ActionPhaseDataManager.Instance;
            ChapterCompletionData chapterData = null;
            // Chapter data is looked up only outside the sandbox and when a campaign is set.
            // Without it, wave dialogue always shows.
            if (!SandboxBootstrapper.InSandboxMode && actionPhaseDataMgr.CurrentCampaign != null)
                chapterData = PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData(actionPhaseDataMgr.CurrentCampaign.CampaignId, actionPhaseDataMgr.CurrentChapterIndex);
            // Wave dialogue is skipped for battles already completed in this chapter. The HUD is
            // hidden while it plays, and ResumeAfterEntrance runs when it closes.
            if (WaveManager.CurrentWaveHasDialogue() && (chapterData == null || !chapterData.IsBattleComplete(actionPhaseDataMgr.CurrentBattle.TemplatePath)))
            {
                APCombatHudController.Instance?.HideAllUI(false);
                WaveManager.DisplayDialogue(s =>
                {
                    ResumeAfterEntrance();
                });

                return;
            }

            ResumeAfterEntrance();
        }

        /// <summary>
        /// Brings the combat HUD back after an ultimate ability sequence.
        /// </summary>
        public void ShowPostUltimateUI()
        { 
            APCombatHudController.Instance?.ShowCombatUI(false);
        }

        public void HidePreUltimateUI()
        {
            APCombatHudController.Instance?.HideCombatUI(false);
        }

        /// <summary>
        /// Hides the ability buttons. On the first wave it plays the battle intro, whose end
        /// switches to Ticking, and starts the battle timer; on later waves it restores the
        /// previous HUD state.
        /// </summary>
        public void ShowStartingCombatUI()
        {
            var apCombatHudController = APCombatHudController.Instance;
            apCombatHudController?.HideAbilities();

            if (WaveManager.IsFirstWave)
            {
                if (apCombatHudController != null)
                {
                    // A new handler is added on every first-wave call and is never removed here.
                    // Without a HUD instance no intro plays and nothing switches to Ticking from
                    // here.
                    apCombatHudController.Controller.OnBattleIntroAnimComplete += () => SetActionPhaseState(ActionPhaseState.Ticking);

                    apCombatHudController.AnimateBattleBegin();
                    StartBattleTimer();
                    GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle", "st_battlestate_combat");
                }
                GameSoundManager.Instance.PlaySound("play_combat_start");
            }
            else
            {
                APCombatHudController.Instance?.ShowPreviousUIState(false);
            }
        }

        /// <summary>
        /// Shows or hides the arena's meshes through its BattleArenaComponent. The arena must
        /// exist.
        /// </summary>
        public void EnableLevelMeshes(bool enable)
        {
            var battleArenaComponent = BattleArena.GetComponent<BattleArenaComponent>();
            battleArenaComponent.EnableMeshes(enable);
        }

        /// <summary>
        /// Random initial charge offset for minifigs from wave StaggerWaveStart onward, using the
        /// battle's seeded random. Earlier waves get 0.
        /// </summary>
        public float GetChargeStaggerStartingValue()
        {
            float chargeStaggerVal = 0;

            if (WaveManager.CurrentWave >= StaggerWaveStart)
            {
                // Example: a percent of 20 gives a maximum of 200, and a random 0.5 then yields
                // 100.
                float maxStaggerTime = ((ChargeTimeStaggerPercent / 100.0f) * 1000.0f);
                FastRandom Rand = ActionPhaseDataManager.Instance.Random;
                float randVal = (float)Rand.NextDouble();

                chargeStaggerVal = (randVal * maxStaggerTime);
            }

            return chargeStaggerVal;
        }

        /// <summary>
        /// Applies to every minifig that has entered ControllerQueue.
        /// </summary>
        public void SetMinifigStatsBarsVisible(bool visible) => ControllerQueue.ForEach(c => c.StatsBarVisible = visible);


        /// <summary>
        /// Shows or hides the highlight on the manual target, which must not be null.
        /// </summary>
        public void TargetVisibilty(bool hideTarget) => manualEnemyTarget.Targeted = !hideTarget;

        /// <summary>
        /// Enemy maps to the enemy list; any other team, Ally included, maps to the player list.
        /// </summary>
        public IReadOnlyList<MinifigAPController> GetTeammates(TeamId team)
        {
            return team == TeamId.Enemy ? EnemyControllers : PlayerControllers;
        }

        /// <summary>
        /// The reverse of GetTeammates: Enemy gets the player list, and every other team gets the
        /// enemy list.
        /// </summary>
        public IReadOnlyList<MinifigAPController> GetEnemies(TeamId team)
        {
            return team == TeamId.Enemy ? PlayerControllers : EnemyControllers;
        }

        /// <summary>
        /// Finds the minifig that owns the ability and builds a target selector from both teams'
        /// living and dead minifigs. The result is true whenever an owner is found.
        /// </summary>
        bool IAbilityAvailabilityVerificator.IsAbilityAvailable(AbilityComponent abilityInfo)
        {
            MinifigAPController abilityOwner = GetAbilityOwner(abilityInfo);
            if (abilityOwner != null)
            {
                BattleTeam availabilityOwningTeam = abilityOwner.IsPlayerTeam ? PlayerTeam : EnemyTeam;
                BattleTeam availabilityOpposingTeam = abilityOwner.IsPlayerTeam ? EnemyTeam : PlayerTeam;

                AbilityEffectTargetSelector effectTargetSelector = mTargetingManager.MakeAbilityEffectTargetSelector(
                    abilityOwner,
                    abilityOwner,
                    availabilityOwningTeam.ActiveMinifigs,
                    availabilityOpposingTeam.ActiveMinifigs,
                    availabilityOwningTeam.DeadMinifigs,
                    availabilityOpposingTeam.DeadMinifigs
                    );

                // The selector is built but not read before returning.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Linear search through both teams' AllMinifigs; the first minifig whose abilities contain
        /// this exact component is returned, otherwise null.
        /// </summary>
        private MinifigAPController GetAbilityOwner(AbilityComponent ability)
        {
            return PlayerTeam.AllMinifigs.Concat(EnemyTeam.AllMinifigs)
                .FirstOrDefault(mf => mf.AbilitiesComponent.Abilities.Contains(ability));
        }

        #region IDisposable members

        /// <summary>
        /// Clean up the battle.
        /// </summary>
        public void ExitBattle()
        {
            // Listeners are told before HasRequestedExit is set and before any minifig is removed,
            // so they still see the full teams.
            OnBattleExited?.Invoke();
            HasRequestedExit = true;

            // A copy is iterated, so the team's lists can change during Kill without disturbing
            // the loop.
            List<MinifigAPController> controllers = PlayerTeam.ActiveMinifigs.ToList();
            foreach (MinifigAPController controller in controllers)
            {
                PlayerTeam.Kill(controller);
                controller.GameObject.Destroy();
            }

            // Ends any running turn after the player team has been cleared.
            TurnManager.ForceEndTurn();

            APCombatHudController.Instance?.KillEntranceDelayTimer();

            TrackingEventHelper.CreateMatchPlayedEvent(TRACKING_RESULT.TRACKING_RESULT_ABANDONED);
        }

        /// <summary>
        /// Clears the player team without destroying objects, ends the current turn and records the
        /// match as a loss.
        /// </summary>
        private void OnPvpTimeExpired()
        {
            List<MinifigAPController> controllers = PlayerTeam.ActiveMinifigs.ToList();
            foreach (MinifigAPController controller in controllers)
            {
                PlayerTeam.Kill(controller);
            }

            TurnManager.ForceEndTurn();

            TrackingEventHelper.CreateMatchPlayedEvent(TRACKING_RESULT.TRACKING_RESULT_LOSE);
        }

        #endregion

        /// <summary>
        /// Sends listeners the same effective speed that BattleSpeed returns. The audio game_speed
        /// variable is updated here only when the base speed is above default.
        /// </summary>
        private void BattleSpeedChanged()
        {
            // At or below default speed, slow motion takes part. Example: base 1, slow 0.25,
            // subturn 1, pause 1 sends 0.25.
            if (mBattleSpeed <= DefaultSpeed)
            {
                OnBattleSpeedChanged?.Invoke(this, (mBattleSpeed * this.mSlowMotionMultiplier) * mSubturnMotionMultiplier * mGamePauseMultiplier);
            }
            else
            {
                // Capped like in Init: effective speeds of 4 or more are sent as 3.
                GameSoundManager.Instance?.GlobalAudioActor?.SetVariable("game_speed", BattleSpeed >= 4 ? 3 : BattleSpeed);
                OnBattleSpeedChanged?.Invoke(this, (mBattleSpeed * mSubturnMotionMultiplier) * mGamePauseMultiplier);
            }
        }

        /// <summary>
        /// Stores the start instant from server time, so device clock changes do not affect the
        /// measured duration.
        /// </summary>
        public void StartBattleTimer()
        {
            this.mBattleStartTime = ServerTimeManager.GetInstance().GetCurrentTime();
            this.mBattleTimerStarted = true;
        }

        /// <summary>
        /// Adds the time since the last StartBattleTimer to the running total without moving the
        /// start instant.
        /// </summary>
        public void PauseBattleTimer()
        {
            this.mCurrentBattleTimeSeconds += ServerTimeManager.GetInstance().GetCurrentTime().Subtract(this.mBattleStartTime).TotalSeconds;
        }

        /// <summary>
        /// Returns the accumulated seconds plus the time since the last start. It returns 0 if
        /// StartBattleTimer was never called.
        /// </summary>
        public double StopBattleTimer()
        {
            if (this.mBattleTimerStarted == true)
            {
                return this.mCurrentBattleTimeSeconds + ServerTimeManager.GetInstance().GetCurrentTime().Subtract(this.mBattleStartTime).TotalSeconds;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Set by StartBattleTimer and never cleared here. It is what lets StopBattleTimer return a
        /// nonzero time.
        /// </summary>
        private bool mBattleTimerStarted = false;
        private double mCurrentBattleTimeSeconds = 0;

        private bool mAutomate = false;
        public bool mAnimateAbility = false;

        private MinifigAPControllerFrontEnd manualEnemyTarget = null;
        private MinifigAPControllerFrontEnd currentTarget = null;

        /// <summary>
        /// All three multipliers start at 1, so until one changes, BattleSpeed equals the base
        /// speed.
        /// </summary>
        private float mSlowMotionMultiplier = 1;
        private float mSubturnMotionMultiplier = 1;
        private float mGamePauseMultiplier = 1;

        public bool EnemyControlEnabled = false;
    }
}
