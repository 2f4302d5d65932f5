/*
 * A badge clip showing a notification count or "!", on frame 0 for high priority and frame 1 for
 * low priority. A visible high-priority badge bounces vertically around its default position, and
 * the bounce shrinks each half-swing until it stops. When Loop is set it starts again after
 * IntervalMS. The default position is captured once the clip is on stage, and the animation stops
 * when the clip leaves the stage.
 */
using System;

using Ixtarex.Engine;

using SwfInterface;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;

namespace UserInterface
{
	public class SwfNotificationClip : SwfMovieClip
	{
		/// <summary>
		/// Fraction of the bounce magnitude lost on each half-swing, clamped to 0..1.
		/// </summary>
		public float Decay {
			get { return mDecay; }
			set { mDecay = GameMath.Clamp01(value); }
		}

		/// <summary>
		/// Bounce height as a fraction of the clip Height, clamped to 0..1.
		/// </summary>
		public float Power {
			get { return mPower; }
			set { mPower = GameMath.Clamp01(value); }
		}
		public bool Loop { get; set; }
		public bool IsAnimating { get; private set; }
		public int DurationMS { get; set; }
		public int IntervalMS { get; set; }
		public float MaxBlur { get; set; }
		public Color32 BlurColor { get; set; }
		/// <summary>
		/// Looked up lazily and cached; if no text field is found the lookup repeats on every
		/// access.
		/// </summary>
		public SwfTextfield TF
		{
			get
			{
				if(mTF == null)
				{
					mTF = GetTextfield();
				}
				return mTF;
			}
		}

		private const int kUpdateInterval = 33;
		private float mDecay = 0.2f;
		private float mPower = 0.15f;
		private TweenLite mAnimationTween;
		/// <summary>
		/// Its interval is set from IntervalMS in OnFinish before each restart.
		/// </summary>
		private Timer mIntervalTimer = new Timer(0);
		private float mMagnitude = 0.0f;
		private Vector2 mDefaultPosition = new Vector2();
		private SwfTextfield mTF;

		private bool bIsHighPrio = true;
		private bool bHasDefaultPosition = false;

		public SwfNotificationClip()
		{
			Loop = true;
			IsAnimating = false;
			DurationMS = 50;
			IntervalMS = 2500;
			MaxBlur = 17;
			BlurColor = new Color32(244, 50, 17, 255);

			if(Stage != null)
			{
				SetDefaultPosition(X, Y);
			}
			else
			{
				AddedToStage += OnAddedToStage;
			}

			RemovedFromStage += OnRemovedFromStage;
			mIntervalTimer.Tick += OnInterval;
		}

		public void SetNotificationExclamation(bool isOn)
		{
			Visible = isOn;
			if(TF != null)
			{
				TF.IsLocalized = false;
				TF.SetText("!");
			}
		}

		public void SetNotificationCount(int highPrioCount = 0, int lowPrioCount = 0)
		{
			// Visible must be set before SetPrio, which plays the bounce only when the badge is
			// visible.
			Visible = highPrioCount > 0 || lowPrioCount > 0;
			SetPrio(highPrioCount > 0);
			// For (0, 12) the badge uses low priority and shows "9+"; any count above 9 shows
			// "9+".
			int count = bIsHighPrio ? highPrioCount : lowPrioCount;
			if(TF != null)
			{
				TF.IsLocalized = false;
				TF.SetText(count <= 9 ? count.ToString() : "9+");
			}
		}

		private void SetPrio(bool isHighPrio)
		{
			bIsHighPrio = isHighPrio;
			GotoAndStop(bIsHighPrio ? 0 : 1);
			if(bIsHighPrio && Visible)
			{
				PlayAnimation();
			}
			else
			{
				StopAnimation();
			}
		}

		public void PlayAnimation()
		{
			// Kills any running tween and interval timer first, so a restart always begins at full
			// magnitude.
			StopAnimation();
			IsAnimating = true;
			mMagnitude = 1;
			AnimateToTop();
		}

		public void StopAnimation()
		{
			IsAnimating = false;
			mIntervalTimer.Stop();
			if (mAnimationTween != null)
				mAnimationTween.Kill();
			// The clip snaps back only when a default position has been recorded.
			if (bHasDefaultPosition)
				Y = mDefaultPosition.Y;
		}

		private void SetDefaultPosition(float x, float y)
		{
			mDefaultPosition = new Vector2(x, y);
			bHasDefaultPosition = true;
		}

		private void AnimateToTop(ITween tween = null, object e = null)
		{
			if(!IsAnimating)
				return;

			if(mMagnitude == 0)
			{
				OnFinish();
			}
			else
			{
				// With Height 40, Power 0.15 and magnitude 1, the clip rises 6 units above its
				// default Y.
				TweenLiteArgs args = new TweenLiteArgs {
					Y = mDefaultPosition.Y - Height * Power * mMagnitude,
					Ease = Easing.Cubic.EaseInOut,
					OnComplete = AnimateToBottom
				};

				// Decays only after the target is computed; with Decay 0.2 the sequence is 1, 0.8,
				// 0.64 and so on, and once it reaches 0.1 or less it becomes 0, so the next step
				// calls OnFinish.
				mMagnitude = mMagnitude > 0.1 ? mMagnitude * (1 - Decay) : 0.0f;

				mAnimationTween = TweenLite.To(this, DurationMS, args);
			}
		}

		private void AnimateToBottom(ITween tween = null, object e = null)
		{
			if(!IsAnimating)
				return;

			if(mMagnitude == 0)
			{
				OnFinish();
			}
			else
			{
				TweenLiteArgs args = new TweenLiteArgs {
					Y = mDefaultPosition.Y + Height * Power * mMagnitude,
					Ease = Easing.Cubic.EaseInOut,
					OnComplete = AnimateToTop
				};

				mMagnitude = mMagnitude > 0.1 ? mMagnitude * (1 - Decay) : 0.0f;

				mAnimationTween = TweenLite.To(this, DurationMS, args);
			}
		}

		private void OnFinish()
		{
			// If Loop is set, the interval timer calls OnInterval, which plays the bounce again.
			mAnimationTween.Kill();
			if(Loop)
			{
				mIntervalTimer.Interval = IntervalMS;
				mIntervalTimer.Restart();
			}
		}

		private void OnAddedToStage(object sender, EventArgs e)
		{
			// Detaches itself, so the default position is recorded only once.
			AddedToStage -= OnAddedToStage;
			SetDefaultPosition(X, Y);
		}

		private void OnRemovedFromStage(object sender, EventArgs e)
		{
			RemovedFromStage -= OnRemovedFromStage;
			StopAnimation();
		}

		private void OnInterval(object sender, EventArgs e)
		{
			mIntervalTimer.Stop();
			PlayAnimation();
		}

		private SwfTextfield GetTextfield()
		{
			// Prefers a child named "TF", otherwise takes the first SwfTextfield child, and
			// returns null if there is none.
			SwfTextfield result = GetChildByName("TF") as SwfTextfield;
			if (result == null) {
				foreach (DisplayObject child in this.Children) {
					if (child is SwfTextfield) {
						return child as SwfTextfield;
					}
				}
			}

			return result;
		}
	}
}
