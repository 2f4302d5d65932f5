/*
 * Wraps the intro view. It raises ViewReady when the view is set up, forwards screen changes and
 * image fades, and exposes the image alpha.
 */
using System;
using Game.Utils;
using Ixtarex.Engine;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Sequences;

namespace Game.Components.UI
{
    [Scriptable]
    [AssociatedView(typeof(IntroView))]
    public class IntroController : HudController, IManageableLifetime
    {
        new private IntroView mView; //View

        public float ImageAlpha
        {
            get
            {
                return mView.ImageAlpha;
            }
        }

        public IntroController()
        {
        }

        public void OnInit()
        {
            Spawn();
        }

        public void OnDestroy()
        {
            Despawn();
        }

        public void ChangeState(IntroView.Screens nextScreen) => mView.ChangeState(nextScreen);

        //IUIController functions
        protected override void OnSetupView(IUIView view)
        {
            mView = view as IntroView;
            // Raised only here, so listeners learn the view exists before they call ChangeState or
            // FadeImage.
            ViewReady?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ViewReady;

        public void FadeImage(float amount)
        {
            mView?.FadeImage(amount);
        }

        public void Transition_StateLoaded(object sender, EventArgs e)
        {
            // Subscribed to the transition's StateLoaded, so the intro view is released once the
            // next state has loaded.
            mView.Dispose();
        }

        public void Transition_TaskFinished(object sender, GSTransition.TaskEventArgs e)
        {
            // Progress is the completed fraction; 3 of 4 tasks gives 0.75. The float cast avoids
            // integer division, which would give 0 until every task finishes.
            mView.LoadingProgress = (float)e.TasksCompleted / e.TotalTasks;
        }
    }
}
