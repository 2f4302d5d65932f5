/*
 * Plays a full-screen video and lets the user skip it. Play loads the file only after SetFile has
 * supplied a name and OnSetupView has marked the controller ready, posting the load to the world
 * context when called from another thread. A touch while the skip button is hidden shows it, fades
 * it in and starts a 3000 timer, and the timer's tick fades it out and hides it. A skip tap or
 * Escape calls End, which stops the timer, destroys the view and raises VideoStopped.
 */
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game.Components.UI
{ 
    [AssociatedView(typeof(FullScreenVideoView))]
    public class VideoController : MenuController
    {
		/// <summary>
		/// Public delegate fields; the view's start and stop events are re-raised with the
		/// controller as sender.
		/// </summary>
		public System.EventHandler VideoStarted;
		public System.EventHandler VideoStopped;
		private string mFile;
		private bool mReady;
		private FullScreenVideoView mView;
		private Timer mSkipButtonTimer = new Timer(3000);

        protected override void OnSetupView(IUIView view)
        {
			mView = view as FullScreenVideoView;
			mView.VideoStarted += (s, e) => {
				VideoStarted?.Invoke(this, e);
			};
			mView.VideoStopped += (s, e) => {
				VideoStopped?.Invoke(this, e);
			};
			// Set before Play so a file given earlier starts now; a file set after setup needs
			// another Play call.
			mReady = true;
			Play();
			InputManagerComponent.Instance.TouchEventCallback += Instance_TouchEventCallback;
			mView.SkipButton.TouchTap += SkipButton_TouchTap;
			mSkipButtonTimer.Tick += MSkipButtonTimer_Tick;
		}

		private void Instance_TouchEventCallback(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs obj)
		{
			// While the button is visible, touches neither restart the timer nor re-run the
			// fade-in.
			if (mView.SkipButton.Visible)
				return;
			// skip button hidden, let's display it but to differentiate active/hidden, we need to use alpha
			mSkipButtonTimer.Restart();
			mView.SkipButton.Visible = true;

			// now tween to alpha = 1
			TweenLite tweenButtonVisible = TweenLite.To(mView.SkipButton, 250, new TweenLiteArgs(alpha: 1.0f));

		}

		private void SkipButton_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Alpha must be exactly 1, so taps during the 250 fade-in or during the fade-out are
			// ignored.
			if (mView == null || mView.IsDisposed || mView.SkipButton.Alpha != 1.0f)
				return;

			GameSoundManager.Instance.PlaySound("play_menu_skip");

			End();
		}

		private void MSkipButtonTimer_Tick(object sender, System.EventArgs e)
		{
			// Stopped on the first tick, so each showing hides the button once.
			mSkipButtonTimer.Stop();
			// fade out
			var tweenHide = TweenLite.To(mView.SkipButton, 250, new TweenLiteArgs(alpha: 0.0f));
			tweenHide.OnComplete += TweenComplete;
		}

		private void TweenComplete(ITween tween, object param)
		{
			// The view can be destroyed while the fade-out runs, and End sets mView to null.
			if (mView == null || mView.IsDisposed)
				return;

			mView.SkipButton.Visible = false;	// fade done, so set visible to false
		}

		public void Play()
        {
			if (!string.IsNullOrEmpty(mFile) && mReady)
            {
				var world = GameApplication.Instance.World;
                // The view is only touched on the world context's thread; the posted lambda reads
                // mFile when it runs, not when it is posted.
                if (!world.Context.IsOnExecutingThread)
                {
                    world.Context.Post(x => {
                        mView.SetFile(mFile);
                    }, null);
                }
                else
				    mView.SetFile(mFile);
            }
        }

        public void End()
        {
			if (mView != null && !mView.IsDisposed)
			{
				mView.SkipButton.TouchTap -= SkipButton_TouchTap;
			}
			mSkipButtonTimer?.Stop();
            Destroy();
			// Raised after Destroy, when mView is already null, with null event args.
			VideoStopped?.Invoke(this, null);
        }

        public void Destroy()
        {			
			// The unsubscribes are harmless to repeat, and the mReady guard makes a second call
			// skip the view teardown.
			mSkipButtonTimer.Tick -= MSkipButtonTimer_Tick;
			InputManagerComponent.Instance.TouchEventCallback -= Instance_TouchEventCallback;
			// mReady is set only by OnSetupView and cleared here, so without a view there is nothing to destroy.
			if (mReady)
            {
				mReady = false;
				mView.Destroy();
				mView = null;
            }

        }

        public void SetFile(string file)
        {
			mFile = file;
        }

        protected override void OnFocusIn()
        {
	        base.OnFocusIn();

	        var inputManager = GameApplication.Instance.World.GetInputManager();
			// Escape is handled only while this controller has focus, since OnFocusOut removes the
			// handler.
			inputManager.KeyPressedEvent += OnKeyPressed;
        }

        protected override void OnFocusOut()
        {
	        base.OnFocusOut();

	        var inputManager = GameApplication.Instance.World.GetInputManager();
			inputManager.KeyPressedEvent -= OnKeyPressed;
        }

        private void OnKeyPressed(Ixtarex.Engine.Keyboard.Key key)
        {
	        switch (key)
	        {
		        case Ixtarex.Engine.Keyboard.Key.ESCAPE:
		        {
		        	// Escape ends the video directly, without the skip sound or the alpha check a
		        	// skip tap needs.
		        	End();
					break;
		        }
			}
        }
    }
}
