/*
 * Start-up screen showing one image over a white background, switched by ChangeState between a
 * splash and two logo screens. The legal line and loading bar are shown only on the splash. OnInit
 * builds the background and an empty bitmap, then calls ChangeState(Screens.None), which matches
 * no case and changes nothing. Callers drive fades through FadeImage and read ImageAlpha.
 * LoadingProgress and bar visibility are stored even without a bar and forwarded whenever one
 * exists.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface {
	public class IntroView : HudView
	{
		Sprite mDisplay = new Sprite();

		private CSBitmap mBmp;
		private Sprite mBackground;

		public float LoadingProgress
		{
			get => mLoadingProgress;
			set
			{
				mLoadingProgress = value;
				if (mBar != null)
				{
					mBar.UpdateProgress(mLoadingProgress);
				}
			}
		}
		private float mLoadingProgress = 0f;

		private bool LoadingBarVisibility
		{
			get => mLoadingBarVisibility;
			set
			{
				mLoadingBarVisibility = value;
				if (mBar != null)
				{
					mBar.Visible = mLoadingBarVisibility;
				}
			}
		}
		private bool mLoadingBarVisibility = false;

		private CSProgressBar mBar;

		/// <summary>
		/// Reads 0 until OnInit has created the bitmap.
		/// </summary>
		public float ImageAlpha => mBmp?.Alpha ?? 0f;

		private CSTextfield mLegalTextField;

		public IntroView() : base()
		{
			Layer = UILayer.OverHud;
		}

		protected override void OnInit()
		{
			mBackground = new Sprite();
			mBackground.Graphics.BeginFill(Color32.White);
			mBackground.Graphics.DrawRect(0, 0, LayerMgr.ScaledBounds.Width, LayerMgr.ScaledBounds.Height);
			mBackground.Graphics.EndFill();
			mDisplay.AddChild(mBackground);

			mBmp = new CSBitmap();
			mDisplay.AddChild(mBmp);

			AddChild(mDisplay);

			SetupLegal();
			ChangeState(Screens.None);
		}

		private void SetupLegal()
		{
			mLegalTextField = new CSTextfield(20);
			AddChild(mLegalTextField);
			mLegalTextField.Width = LayerMgr.ScaledBounds.Width;
			mLegalTextField.Height = 50;
			// Sits in the bottom 50 units of the scaled bounds and stays hidden until the splash
			// screen.
			mLegalTextField.Y = LayerMgr.ScaledBounds.Height - mLegalTextField.Height;
			mLegalTextField.SetText("ENTRY.LEGO_LEGAL");
			mLegalTextField.Visible = false;
		}

		public void ChangeState(Screens state)
		{
			switch (state)
			{
				case Screens.Splash:
					mBmp.Path = "Menus/images/loadscreens/splash_landscape.png";
					FitToScreenBitmap(mBmp);
					CenterBitmap(mBmp);
					LoadingBarVisibility = true;
					mLegalTextField.Visible = true;
					break;
				case Screens.LegoLogo:
					mBmp.Path = "Menus/images/loadscreens/legoLogo.png";
					// Scales the logo to fit inside a third of the screen each way, keeping its
					// aspect ratio. Example: bounds of 1920x1080 give a 640x360 box, and an
					// 800x400 image gets factors 0.8 and 0.9, takes 0.8 and ends at 640x320.
					float height = LayerMgr.ScaledBounds.Height / 3f;
					float width = LayerMgr.ScaledBounds.Width / 3f;
					float widthDiff = width / mBmp.Width;
					float heightDiff = height / mBmp.Height;
					float smallestDiff = GameMath.Min(widthDiff, heightDiff);
					mBmp.Width *= smallestDiff;
					mBmp.Height *= smallestDiff;
					CenterBitmap(mBmp);
					LoadingBarVisibility = false;
					mLegalTextField.Visible = false;
					break;
				case Screens.GLLogo:
					mBmp.Path = "Menus/images/loadscreens/ixtarexLogo.png";
					FitToScreenBitmap(mBmp);
					CenterBitmap(mBmp);
					LoadingBarVisibility = false;
					mLegalTextField.Visible = false;
					break;
			}
		}

		private void FitToScreenBitmap(CSBitmap _bmp)
		{
			float widthDiff = LayerMgr.LocalViewport.Width / _bmp.Width;
			float heightDiff = LayerMgr.LocalViewport.Height / _bmp.Height;
			// Taking the larger factor covers the whole viewport and crops the other axis.
			// Example: a 1920x1080 viewport scales a 1000x1000 image by 1.92 to 1920x1920, so
			// centring puts its top above the screen.
			float maxDiff = GameMath.Max(widthDiff, heightDiff);
			_bmp.Width *= maxDiff;
			_bmp.Height *= maxDiff;
		}

		private void CenterBitmap(CSBitmap _bmp)
		{
			_bmp.X = (LayerMgr.ScaledBounds.Width - _bmp.Width) / 2;
			_bmp.Y = (LayerMgr.ScaledBounds.Height - _bmp.Height) / 2;
		}

		public void FadeImage(float amount)
		{
			// Negative amounts fade out, and the result is clamped to 0..1.
			mBmp.Alpha = GameMath.Clamp(mBmp.Alpha + amount, 0f, 1f);
		}

		public enum Screens
		{
			/// <summary>
			/// None is -1 and the other screens number from 0.
			/// </summary>
			None = -1,
			GLLogo,
			LegoLogo,
			Splash
		}
	}
}
