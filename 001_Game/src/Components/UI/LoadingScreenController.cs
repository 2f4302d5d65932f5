/*
 * Builds and shows the loading screen on the Load layer. It holds a background image scaled to
 * cover the viewport, a spinning logo in the bottom-right corner, a random loading tip for
 * non-default backgrounds, and a legal text field shown only with the default splash image. Spawn
 * pushes the screen onto the menu manager, and Despawn pops it and drops all its display objects.
 * BeginTracking records when and between which states a load started, and Despawn reports the
 * elapsed seconds if the screen is marked visible.
 */
using System;
using Game.Utils;
using Ixtarex.Engine;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.LoadingScreen;
using System.IO;
using Common;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfLoadingScreenMenuView))]
    public class LoadingScreenController : MenuController, IManageableLifetime
    {
        new private SwfLoadingScreenMenuView mView; //View
        /// <summary>
        /// Set false in OnInit and Despawn and returned by both Spawn and Despawn. Despawn only
        /// ends load tracking while it is true.
        /// </summary>
        public bool Visible = false;

        public CSBitmap mBmp = new UserInterface.CSBitmap(); //background scene
        public CSBitmap mSpinner = new UserInterface.CSBitmap(); //spinning logo
        /// <summary>
        /// Added to RotationZ per second of frame time; at 150, a full 360 takes 2.4 seconds.
        /// </summary>
        public float mSpinnerSpeed = 150f;
        private string pathToImage = string.Empty;
        private bool currentlyLoading = false;
        /// <summary>
        /// Null when no load is being timed.
        /// </summary>
        private DateTime? loadStartTime = null;
        private TRACKING_ACTION_NAME currentAction;

        public LoadingScreenController()
        {
            pathToImage = "Menus/images/loadscreens/splash_landscape.png";
        }
        public void OnUpdate()
        {
            RotateSpinner(GameApplication.Instance.World.DeltaTime.Seconds);
        }

        //swf data
        private MinifigPanelAnim tipPanel;
        private CSTextfield mLegalTextField;

        //IUIController functions
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfLoadingScreenMenuView;
            mView.Layer = UILayer.Load;

            //Initialize spinning logo
            mSpinner = new UserInterface.CSBitmap("Menus/images/loadscreens/rocket_spinner.png", 141f, 141f);
            mSpinner.Scale = mSpinner.Scale * 0.5f;
            // Shifting the inner bitmap by half its size puts its centre on the container's
            // origin, so rotating the container spins the logo in place.
            mSpinner.Bitmap.X -= mSpinner.Bitmap.Width / 2;
            mSpinner.Bitmap.Y -= mSpinner.Bitmap.Height / 2;
            mSpinner.Visible = false;
            // Places the spinner's centre half its size plus 25 in from the right and bottom
            // viewport edges.
            mSpinner.X = mView.LocalViewport.Width - mSpinner.Width / 2 - 25;
            mSpinner.Y = mView.LocalViewport.Height - mSpinner.Height / 2 - 25;

            //Initialize background
            if (string.IsNullOrEmpty(pathToImage))
            {
                pathToImage = "Menus/images/loadscreens/splash_landscape.png";
            }
            mBmp = new UserInterface.CSBitmap(pathToImage);
            ResizeAndCenterBitmap(mBmp);

            // Only non-default backgrounds get a tip panel.
            if(pathToImage != "Menus/images/loadscreens/splash_landscape.png")
            {
                tipPanel = new MinifigPanelAnim();
                var rand = new System.Random();

                // The upper bound of Next is exclusive, so the index covers 0 to Count-1.
                tipPanel.Panel.TF.SetText(GameDatabase.Instance.LoadingTips[rand.Next(0, GameDatabase.Instance.LoadingTips.Count)]);
                tipPanel.X = mView.LocalViewport.Width / 2 - tipPanel.Width / 2;
                // Starts with 80 of the panel's height above the bottom edge; the tween below
                // raises it 40 more.
                tipPanel.Y = mView.LocalViewport.Height - (tipPanel.Height - 80);
                mView.AddChild(tipPanel);

                TweenLite.To(tipPanel, 500, new TweenLiteArgs { Y = tipPanel.Y - 40 }, 928374); // 928374 delay is there because we need to kind of pause it.
            }

            mView.AddChild(mSpinner);

            // Index 0 puts the background beneath the spinner, the tip panel and the legal text.
            mView.AddChildAt(mBmp, 0);

            //swf init
            mView.LoadingInfo.Visible = false;
            mView.UserID.Visible = false;

            SetupLegal();
        }
        virtual protected void OnUIInitialized()
        {

        }

        public void UpdateLoadingInfoText(string text)
        {

        }
        public void OnInit()
        {
            Visible = false;
        }
        public void OnDestroy()
        {
            Despawn();
        }
        public void SetBackgroundImage(string id)
        {
            pathToImage = id;
            ChangeBackgroundImage(id);
        }
        public bool Spawn()
        {
            //Setup
            if (UIMenuManager.Instance == null) return false;
            // The view is checked after the push, so Spawn returns false unless the view has been
            // set up by then.
            UIMenuManager.Instance.Push(this);

            if (mView == null) return false;
            mView.Visible = true;
            mSpinner.Visible = true;
            // Legal text is shown only over the default splash background.
            mLegalTextField.Visible = pathToImage == "Menus/images/loadscreens/splash_landscape.png" ? true : false;

            return Visible;
        }
        public bool Despawn()
        {
            if (UIMenuManager.Instance == null) return false;
            if (mView == null) return false;

            mView.Visible = false;
            // Tracking ends only when Visible is still true. The fields are then cleared, so after
            // Despawn, background changes and spinner rotation do nothing until a new view is set
            // up.
            UIMenuManager.Instance.PopIfTopmost(this);
            if (Visible)
            {
                Visible = false;
                EndTracking();
            }

            mBmp = null;
            mView = null;
            mSpinner = null;
            tipPanel = null;
            mLegalTextField = null;

            return Visible;
        }
        public void BeginTracking(GameState startState, GameState targetState)
        {
            // Resolves which tracked action this load is; EndTracking skips the event for the NA
            // action.
            currentAction = TrackingEventHelper.ResolveLoadingAction(startState, targetState);
            loadStartTime = DateTime.UtcNow;
            currentlyLoading = true;
        }
        private void EndTracking()
        {
            if (currentlyLoading && loadStartTime.HasValue)
            {
                // Elapsed time is truncated to whole seconds and clamped to at least 0. The timing
                // state is reset whether or not an event is sent.
                if(currentAction != TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_NA)
                TrackingEventHelper.CreateLoadingTimesEvent(currentAction, Math.Max(0, (int)DateTime.UtcNow.Subtract(loadStartTime.Value).TotalSeconds));
                loadStartTime = null;
                currentlyLoading = false;
            }
        }
        public void ChangeBackgroundImage(string path)
        {
            if (mBmp != null)
            {
                mBmp.Path = path;
                ResizeAndCenterBitmap(mBmp);

                mLegalTextField.Visible = path == "Menus/images/loadscreens/splash_landscape.png" ? true : false;
            }
            
        }
        public void RotateSpinner(float deltaTime)
        {
            if(mSpinner != null && mSpinner.Visible)
            {
                mSpinner.RotationZ += deltaTime * mSpinnerSpeed;

                if (mSpinner.RotationZ >= 360)
                {
                    // Wraps straight to 0 and drops any overshoot past 360, so 362 becomes 0, not
                    // 2.
                    mSpinner.RotationZ = 0;
                }
            }            
        }
        private void ResizeAndCenterBitmap(CSBitmap _bmp)
        {
            float widthScale = UIRootNode.Instance.LocalViewport.Width / _bmp.Width;
            float heightScale = UIRootNode.Instance.LocalViewport.Height / _bmp.Height;

            // Taking the larger scale makes the image cover the viewport. A 1024x768 image on a
            // 1920x1080 viewport gets max(1.875, 1.40625) = 1.875 and becomes 1920x1440 with Y =
            // -180, so equal strips are cropped from top and bottom.
            float scalingFactor = GameMath.Max(widthScale, heightScale);

            _bmp.Width *= scalingFactor;
            _bmp.Height *= scalingFactor;

            _bmp.X = ((UIRootNode.Instance.LocalViewport.Width - _bmp.Width) / 2);
            _bmp.Y = ((UIRootNode.Instance.LocalViewport.Height - _bmp.Height) / 2);
        }

        private void SetupLegal()
        {
            mLegalTextField = new CSTextfield(20);
            mView.AddChild(mLegalTextField);

            mLegalTextField.Width = UIRootNode.Instance.ScaledBounds.Width;
            mLegalTextField.Height = 50;
            // Fills the scaled width as a strip 50 high along the bottom edge, hidden until Spawn
            // or a background change shows it.
            mLegalTextField.Y = UIRootNode.Instance.ScaledBounds.Height - mLegalTextField.Height;
            mLegalTextField.SetText("ENTRY.LEGO_LEGAL");
            mLegalTextField.Visible = false;
        }
    }

}
