/*
 * Plays a full-screen cloud transition that covers a loading step. Play hides the visible HUDs and
 * bars, starts the cloud_in clip on a dedicated camera with a blend texture, and starts a timer.
 * On the next animator event, a random tip is shown. OnUpdate then waits for the timer to pass
 * MinimumDelayLength, runs the loading callback, restores the hidden HUDs, plays cloud_out and
 * raises OnTransitionComplete. The cloud_out event disables the camera, releases the texture and
 * clears IsTransitionPlaying, after which Play can start again. Stop cuts a transition short and
 * restores the UI.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using Ixtarex.Util;
using UserInterface;

namespace Game
{
    [Component("Game State/Controller/CloudTransitionAnimationController")]
    class CloudTransitionAnimationController : Component
    {
        public event System.Action OnTransitionComplete;

        [FileName("Template", "*.tx")]
        public string TownSquareTemplate { get; set; }

        public float MinimumDelayLength { get; set; } = 3.0f;
        public GameObject TransitionCamera { get; set; }
        public EmbeddedAnimatorComponent CloudsAnimationComponent { get; set; }

        private SceneTimer mTimer;
        private bool transitionInComplete = false;
        public bool IsTransitionPlaying = false;
        private System.Action mLoadingCallback;
        private Texture mBlendTexture = null;
        private CloudTransitionHintController mHintViewController;
        private List<HudController> mHudsToShow;

        /// <summary>
        /// Looked up from the world on every access; null when GameApplication.Instance is null.
        /// </summary>
        public static CloudTransitionAnimationController Instance => GameApplication.Instance?.World.GetActiveComponent<CloudTransitionAnimationController>();

        public CloudTransitionAnimationController()
        {
            mTimer = new SceneTimer(World);
            mHintViewController = new CloudTransitionHintController();
        }

        protected override void OnCreate()
        {
            RenderTargetComponent renderTarget;
            if ((renderTarget = TransitionCamera?.GetComponent<RenderTargetComponent>()) != null)
            {
                // The render target is the screen size in pixels times the post-process scale; for
                // example, a width of 1334 at scale 0.5 gives 667.
                renderTarget.Width = (int)(PlatformInfo.ScreenPixelWidth * PostProcessManager.RenderTargetSizeScale);
                renderTarget.Height = (int)(PlatformInfo.ScreenPixelHeight * PostProcessManager.RenderTargetSizeScale);
            }
        }

        public override void OnPostStart()
        {
            base.OnPostStart();
            // Replaces the controller built in the constructor. OnSetupView reads screenPos when
            // placing the textfield, so SetTextPosition has to run before the view is set up.
            mHintViewController = new CloudTransitionHintController();
            GameObject hintTextNode = GameObject.GetChildByName("Hint Text Node");
            // Dividing by the UI root scale converts the screen size into UI units before the hint
            // node is projected.
            Vector2 screenSize = GameApplication.Instance.World.GetScreenSize() / new Vector2(UIRootNode.Instance.Scale.X, UIRootNode.Instance.Scale.Y);
            Vector2 hintTextScreenPos = TransitionCamera.GetComponent<CameraComponent>().WorldToScreen(hintTextNode.WorldPosition, screenSize);
            mHintViewController.SetTextPosition(hintTextScreenPos);
        }

        public override void OnUpdate()
        {
            if (IsTransitionPlaying)
            {
                // Reloads the blend texture if cleanup released it while the transition was still
                // playing, such as after OnDeactivate or OnStop.
                if (mBlendTexture == null)
                {
                    mBlendTexture = Texture.FromName("CloudTransitionTextures");
                    TransitionCamera.GetComponent<GameBlendingPostProcess>().Texture = mBlendTexture;
                }
                
                // I don't know why but when returning from battle, the TownSquare's BottomBarController will turn itself on..? So only turn it off if we're transitioning AWAY from TownSquare.
                if (BottomBarController.Instance.Visible && 
                    (transitionInComplete == false || GameStateManager.Instance.CurrentGameState.GetType() != typeof(GSTownSquare)))
                {
                    BottomBarController.Instance.Visible = false;
                }

                // The timer must be running and past MinimumDelayLength; with the default 3.0,
                // cloud_out starts no sooner than three seconds after Play, and only once the in
                // phase is done.
                bool timerStarted = mTimer.Started && mTimer.CurrentTime.Seconds > MinimumDelayLength;
                if (transitionInComplete && timerStarted)
                {
                    mHintViewController.Despawn();

                    FreemiumBarController.Instance.Visible = true;
                    CloudsAnimationComponent.SetCurrentClip("cloud_out");
                    CloudsAnimationComponent.EventHandlers += OnTransitionOutCompleted;

                    // Stopping the timer ends the wait checked above, while IsTransitionPlaying
                    // stays true until the cloud_out event arrives.
                    mTimer.StopTimer();

                    GameSoundManager.Instance.PlaySound("play_menu_sets_out");
                    // Without a callback nothing is loaded, and the bottom bar stays hidden.
                    if(mLoadingCallback != null)
                    {
                        mLoadingCallback();

                        // The game state is checked after the callback has run, so the bar
                        // reappears only if the callback left the game in the town square.
                        if (GameStateManager.Instance.CurrentGameState.GetType() == typeof(GSTownSquare))
                        {
                            BottomBarController.Instance.Visible = true;
                        }
                    }
                                       
                    // Restores only the HUDs that were visible when Play started.
                    foreach (HudController controller in mHudsToShow)
                    {
                        controller.Visible = true;
                    }

                    OnTransitionComplete?.Invoke();
                   
                }
            }
        }

        public void Play(System.Action onComplete, bool forcePlay)
        {
            // Forcing ends any running transition first, so the guard in the other overload does
            // not drop this request.
            if(forcePlay)
            {
                Stop();
            }
            Play(onComplete);
        }

        public void Play(System.Action onComplete)
        {
            // A Play during a running transition is ignored, along with its callback.
            if (IsTransitionPlaying)
            {
                return;
            }

            transitionInComplete = false;
            IsTransitionPlaying = true;
            TransitionCamera.Enabled = true;
            // Disposes any texture left from an earlier transition before loading a fresh one.
            mBlendTexture?.Dispose();
            mBlendTexture = Texture.FromName("CloudTransitionTextures");
            TransitionCamera.GetComponent<GameBlendingPostProcess>().Texture = mBlendTexture;
            CloudsAnimationComponent.SetCurrentClip("cloud_in");
            CloudsAnimationComponent.EventHandlers += OnTransitionInCompleted;

            // A new timer per transition makes elapsed time count from this Play.
            mTimer = new SceneTimer(World);
            mTimer.StartTimer();
            mLoadingCallback = onComplete;

            // Saves which HUDs were visible so that OnUpdate and Stop show only those again.
            mHudsToShow = UIHudManager.Instance.GetVisibleControllers();
            foreach(HudController hud in mHudsToShow)
            {
                hud.Visible = false;
            }

            mHintViewController.Spawn();

            FreemiumBarController.Instance.Visible = false;
            BottomBarController.Instance.Visible = false;

            GameSoundManager.Instance.PlaySound("play_menu_sets_in");
        }

        public void Stop()
        {
            if(!IsTransitionPlaying)
            {
                return;
            }

            // Detaches both clip handlers so no late animator event reaches this transition. The
            // loading callback is not run and OnTransitionComplete is not raised.
            transitionInComplete = true;
            TransitionCamera.Enabled = false;
            IsTransitionPlaying = false;

            CloudsAnimationComponent.EventHandlers -= OnTransitionInCompleted;
            CloudsAnimationComponent.EventHandlers -= OnTransitionOutCompleted;

            CleanupBlendTextureReference();
            mTimer.StopTimer();

            mHintViewController.Despawn();
            mHudsToShow.ForEach(hud => hud.Visible = true);

            FreemiumBarController.Instance.Visible = true;
        }

        private void OnTransitionInCompleted(object sender, AnimatorEventArgs e)
        {
            // Unsubscribing first means only the first event after Play counts, whatever its name.
            CloudsAnimationComponent.EventHandlers -= OnTransitionInCompleted;
            transitionInComplete = true;

            List<string> tips = GameDatabase.Instance.Tips.ToList();

            FastRandom rand = new FastRandom();
            mHintViewController.SetHintTextfield(tips[rand.Next(0, tips.Count)]);
        }

        private void OnTransitionOutCompleted(object sender, AnimatorEventArgs e)
        {
            CloudsAnimationComponent.EventHandlers -= OnTransitionOutCompleted;
            TransitionCamera.Enabled = false;
            CleanupBlendTextureReference();

            IsTransitionPlaying = false;
        }

        private void CleanupBlendTextureReference()
        {
            // Clears the post-process texture before disposing, so the effect is left without a
            // disposed texture; nulling the field makes repeated cleanup harmless.
            var blendProcess = TransitionCamera?.GetComponent<GameBlendingPostProcess>();
            if (blendProcess != null)
            {
                blendProcess.Texture = null;
            }

            mBlendTexture?.Dispose();
            mBlendTexture = null;
        }

        /// <summary>
        /// Deactivate, destroy and stop each release the blend texture, so it is not left loaded
        /// whichever of them comes first.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            CleanupBlendTextureReference();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            CleanupBlendTextureReference();
        }

        public override void OnStop()
        {
            base.OnStop();
            CleanupBlendTextureReference();
        }

        [AssociatedView(typeof(CloudTransitionHintView))]
        public class CloudTransitionHintController : HudController
        {
            public CloudTransitionHintView mView;
            private CSTextfield hintTextField;
            private Vector2 screenPos;

            protected override void OnSetupView(IUIView view)
            {
                mView = view as CloudTransitionHintView;
                hintTextField = new CSTextfield(36, "MouseMemoirs-Regular");
                hintTextField.Width = 800;
                hintTextField.Height = 400;
                // Centres the 800 by 400 textfield on screenPos; for example, (667, 375) puts its
                // top-left corner at (267, 175).
                hintTextField.X = screenPos.X - (hintTextField.Width/ 2);
                hintTextField.Y = screenPos.Y - (hintTextField.Height / 2);
                mView.AddChild(hintTextField);

                // Adds a bitmap drawn as a 1334 by 750 rectangle from the origin to the view, then
                // attaches OnCloudTouch to the view's tap event.
                MovieClip wasAnythingDrawndHere = new MovieClip();
                CSBitmap hasNothing = new CSBitmap();
                wasAnythingDrawndHere.AddChild(hasNothing);
                hasNothing.Graphics.DrawRect(0, 0, 1334, 750);
                mView.AddChild(wasAnythingDrawndHere);
                mView.TouchTap += OnCloudTouch;
            }

            public void SetTextPosition(Vector2 pos)
            {
                screenPos = pos;
            }

            public void SetHintTextfield(string loc)
            {
                hintTextField.SetText(loc);
            }

            private void OnCloudTouch(object sender, TouchEventArgs touchEvent)
            {
            }
        }                 

        public class CloudTransitionHintView : HudView
        {
            public CloudTransitionHintView()
            {
                // The view takes its controller's name.
                Name = "CloudTransitionHintController";
            }
        }
    }
}
