/*
 * Runs the intro. It adds a non-saving sequence component that plays the intro sequence file. When
 * that sequence enters its exit state, the component pops the current game state and starts a
 * transition to the intro scene; the transition reports progress to the controller and disposes
 * the controller's view once loaded. Screen changes fade the image out, swap the screen, then fade
 * back in, driven each frame by OnUpdate, and are ignored until the controller reports its view
 * ready. The component also owns a not-enough-space popup that a timer shows again after each
 * confirmation.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.IO;
using System.Threading.Tasks;

namespace Game.Components.UI
{
    #region IntroController
    [Component("UI/Controller/IntroControllerComponent", false)]
    public class IntroControllerComponent : UIControllerHolderComponent<IntroController>
    {
        public float TransitionTime { get; set; } = 0.2f;

        [Scriptable]
        public enum Screens
        {
            /// <summary>
            /// None marks that no screen has been shown yet, so the first ChangeState to any real
            /// screen passes the inequality check.
            /// </summary>
            None = -1,
            GLLogo = 0,
            LegoLogo,
            Splash
        }

        private IntroSequence sequence;

        [Scriptable]
        public bool IsViewReady { get; set; } = false;

		[Scriptable]
		public event System.EventHandler ViewReady;

		#region State management
		private enum State
		{
			FadingOut,
			FadingIn,
			Done,
		}

		/// <summary>
		/// Done means idle; OnUpdate does nothing until ChangeState moves to FadingOut.
		/// </summary>
		private State state = State.Done;

		private Screens currentScreen = Screens.None;
		private Screens nextScreen;
		#endregion

		public IntroControllerComponent()
		{
			sequence = GameObject.AddComponent<IntroSequence>();
			// Kept out of saves; its exit state triggers StartTransition.
			sequence.CanSave = false;
			sequence.SequencePath = "Sequences/Intro.seq";
            sequence.ExitState += IntroController_ExitState;
            Controller.ViewReady += OnControllerViewReady;
            mSpaceRecheckTimer.Tick += OnSpaceRecheckTimerTick;
            mStopWatch.Start();
		}

		private void OnControllerViewReady(object sender, System.EventArgs e)
		{
            IsViewReady	= true;
            ViewReady?.Invoke(this, System.EventArgs.Empty);
		}

        public override void OnStart()
        {
            GameStateManager gameStateManager = GameStateManager.Instance;
            // Removes the sequence and this component whenever a game state is already current or
            // an intro scene is already on the stack, so the intro runs only on a fresh start.
            if(gameStateManager.CurrentGameState != null || gameStateManager.HasState<GSIntroScene>())
            {
                GameObject.RemoveComponent<IntroSequence>();
                GameObject.RemoveComponent<IntroControllerComponent>();
            }
        }

        private void IntroController_ExitState(object sender, Ixtarex.Sequences.StateChangedEventArgs e)
        {
            // Only the sequence state named "ExitState" starts the transition; every other state
            // change is ignored.
            if (e.NewState == "ExitState")
                StartTransition();
        }

        [Scriptable]
        public void StartTransition()
        {
            var swfComp = GameApplication.Instance.World.GetGlobalComponent<SWFComponent>();
            // Set before the transition starts loading, so the SWF component's game object is kept
            // and updated through that load.
            swfComp.UpdateOnLoad = true;
            swfComp.GameObject.KeepOnLoad = true;

            GameStateManager gameStateManager = GameStateManager.Instance;
            if (gameStateManager != null)
            {
                // The current state is popped before the transition becomes current. The
                // transition's events feed the controller's loading progress and its view
                // disposal.
                GameStateManager.Instance.PopState();
                var trans = GSTransition.Create(GameStateManager.Component.GameObject, new GSIntroScene());
                trans.StateLoaded += Controller.Transition_StateLoaded;
                trans.TaskFinished += Controller.Transition_TaskFinished;
                GameStateManager.Instance.SetCurrentState(trans);
            }
        }

        private NotificationPopupController mNotEnoughSpacePopUp = null;
        private Ixtarex.Engine.UI.Flash.Display.Timer mSpaceRecheckTimer = new Ixtarex.Engine.UI.Flash.Display.Timer(1000);
        private System.Diagnostics.Stopwatch mStopWatch = new System.Diagnostics.Stopwatch();

        private void ShowNotEnoughSpacePopUp()
        {
            var freeDiskBytes = 0;
           Common.LogUtils.Error($"FREE SPACE: {freeDiskBytes}B {freeDiskBytes / 1024}KB {freeDiskBytes / 1024 / 1024}MB {freeDiskBytes / 1024 / 1024 / 1024}GB");
            Common.LogUtils.Error($"ELAPSED TIME: {mStopWatch.ElapsedMilliseconds}");
            mNotEnoughSpacePopUp = new NotificationPopupController(UserInterface.UILayer.Hud);
            mNotEnoughSpacePopUp.PushOnTop(new UserInterface.PopupPushParams(false) { RequiresOverlay = false });
            mNotEnoughSpacePopUp.SetTitle("Not enough space");
            mNotEnoughSpacePopUp.SetDescription("Not enough space");
            mNotEnoughSpacePopUp.SetButtonText(Localization.ENTRY.BUTTON_OK);
            mNotEnoughSpacePopUp.OnConfirm += OnPopupConfirm;
            mNotEnoughSpacePopUp.OverlayClosable = false;
        }

        private void OnPopupConfirm()
        {
            // Confirming closes the popup and restarts the timer. The timer's next tick stops it
            // and shows the popup again, so the popup returns after every confirmation.
            mNotEnoughSpacePopUp.PopIfTopmost(true);
            mNotEnoughSpacePopUp = null;
            mSpaceRecheckTimer.Restart();
        }

        private void OnSpaceRecheckTimerTick(object sender, System.EventArgs e)
        {
            // Stopped first so only one popup appears per restart.
            mSpaceRecheckTimer.Stop();
            ShowNotEnoughSpacePopUp();
        }

        #region Implemention of fading logic
        public override void OnUpdate()
        {
            switch (state)
            {
            case State.FadingOut:
                {
                    // The per-frame amount is -delta/TransitionTime, so over TransitionTime
                    // seconds the amounts add up to -1. With a TransitionTime of 0.2 and
                    // 0.016-second frames, each step is -0.08, about 13 frames from 1 to 0.
                    Controller.FadeImage(-1.0f / TransitionTime * GameApplication.Instance.World.DeltaTime.Seconds);
                    if (Controller.ImageAlpha <= 0)
                    {
                        // The cast converts by numeric value, so these Screens values must match
                        // IntroView.Screens value for value.
                        Controller.ChangeState((UserInterface.IntroView.Screens)nextScreen);
                        state = State.FadingIn;
                        currentScreen = nextScreen;
                    }
                }
                break;
            case State.FadingIn:
                {
                    // Fades back in at the same rate; the image alpha reaching 1 ends the cycle.
                    Controller.FadeImage(1.0f / TransitionTime * GameApplication.Instance.World.DeltaTime.Seconds);
                    if (Controller.ImageAlpha >= 1)
                    {
                        state = State.Done;
                    }
                }
                break;
            }
        }

        [Scriptable]
        public void ChangeState(Screens newState)
        {
            // Ignored before the view is ready or when the requested screen is already current.
            // nextScreen is only applied once the fade-out reaches alpha 0.
            if (IsViewReady && currentScreen != newState)
            {
                nextScreen = newState;
                Controller.FadeImage(1.0f);
                state = State.FadingOut;
            }
        }
        #endregion


        [Scriptable]
        public class IntroSequence : SequenceComponent
        {
            public Task ProfileTask { get; private set; }

            bool started = false;

            public override void OnStart()
            {
                // Guards the base start so it runs once even if OnStart is called again.
                if (!started)
                {
                    base.OnStart();
                    started = true;
                }
            }

            /// <summary>
            /// Overridden empty, so stopping this component skips the base stop logic.
            /// </summary>
            public override void OnStop()
            {
            }
        }
    }
    #endregion
}
