/*
 * Loading screen view placed on the Load layer. OnInit stacks a white rectangle the size of the
 * scaled bounds, a splash bitmap scaled to cover the viewport and centred, and a hidden spinner
 * into one container. ChangeBackgroundImage swaps the splash path and refits it, and RotateSpinner
 * turns the spinner while it is visible. Both read the bitmaps and viewport that OnInit set up.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Views;

namespace UserInterface.Views.Huds
{
	public class LoadingScreenView : MenuView
	{
		private Sprite mDisplay = new Sprite();

		private Sprite mBackground = new Sprite();

		public CSBitmap mBmp = new CSBitmap();

		public CSBitmap mSpinner = new CSBitmap();

		public float mSpinnerSpeed = 150f;

		private bool mLoadingBarVisibility = true;

		private float mLoadingProgress = 0f;

		private CSProgressBar mBar;

		/// <summary>
		/// Both setters store the value even when mBar is null, and push it to the bar only if one
		/// exists.
		/// </summary>
		private bool LoadingBarVisibility
		{
			get
			{
				return mLoadingBarVisibility;
			}
			set
			{
				mLoadingBarVisibility = value;
				if (mBar != null)
				{
					mBar.Visible = mLoadingBarVisibility;
				}
			}
		}

		public float LoadingProgress
		{
			get
			{
				return mLoadingProgress;
			}
			set
			{
				mLoadingProgress = value;
				if (mBar != null)
				{
					mBar.UpdateProgress(mLoadingProgress);
				}
			}
		}

		public LoadingScreenView()
		{
			Layer = UILayer.Load;
		}

		protected override void OnInit()
		{
			mBackground = new Sprite();
			mBackground.Graphics.BeginFill(Color32.White);
			mBackground.Graphics.DrawRect(0f, 0f, base.LayerMgr.ScaledBounds.Width, base.LayerMgr.ScaledBounds.Height);
			mBackground.Graphics.EndFill();
			mDisplay.AddChild(mBackground);
			mBmp = new CSBitmap("Menus/images/loadscreens/splash_landscape.png");
			ResizeAndCenterBitmap(mBmp);
			mDisplay.AddChild(mBmp);
			mSpinner.Path = "Menus/images/loadscreens/rocket_spinner.png";
			mSpinner.Scale *= 0.5f;
			// Places the spinner 25 units in from the bottom-right corner of the viewport,
			// measured to its centre.
			mSpinner.X = base.LayerMgr.LocalViewport.Width - mSpinner.Width / 2f - 25f;
			mSpinner.Y = base.LayerMgr.LocalViewport.Height - mSpinner.Height / 2f - 25f;
			// Shifting the inner bitmap back by half its size makes the rotation pivot on that
			// centre.
			mSpinner.Bitmap.X -= mSpinner.Bitmap.Width / 2f;
			mSpinner.Bitmap.Y -= mSpinner.Bitmap.Height / 2f;
			mSpinner.Visible = false;
			mDisplay.AddChild(mSpinner);
			AddChild(mDisplay);
		}

		public void ChangeBackgroundImage(string path)
		{
			if (mBmp != null)
			{
				mBmp.Path = path;
				ResizeAndCenterBitmap(mBmp);
			}
		}

		public void RotateSpinner(float deltaTime)
		{
			if (mSpinner != null && mSpinner.Visible)
			{
				// The step is deltaTime times the speed, so a deltaTime of 0.1 at 150 gives 15
				// degrees; on passing 360 it resets to 0 and drops the overshoot.
				mSpinner.RotationZ += deltaTime * mSpinnerSpeed;
				if (mSpinner.RotationZ >= 360f)
				{
					mSpinner.RotationZ = 0f;
				}
			}
		}

		private void ResizeAndCenterBitmap(CSBitmap _bmp)
		{
			float widthRatio = base.LayerMgr.LocalViewport.Width / _bmp.Width;
			float heightRatio = base.LayerMgr.LocalViewport.Height / _bmp.Height;
			// The larger ratio makes the image cover the whole viewport and crop the longer side:
			// a 1280x720 viewport and a 1000x1000 image give 1.28, so the image becomes 1280x1280
			// with Y at -280.
			float scale = GameMath.Max(widthRatio, heightRatio);
			_bmp.Width *= scale;
			_bmp.Height *= scale;
			_bmp.X = (base.LayerMgr.LocalViewport.Width - _bmp.Width) / 2f;
			_bmp.Y = (base.LayerMgr.LocalViewport.Height - _bmp.Height) / 2f;
		}
	}
}
