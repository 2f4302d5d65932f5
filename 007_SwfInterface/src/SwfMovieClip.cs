/*
 * A base display clip that records its position and size when it is added to the stage. It can
 * stop on its last frame, swap in an image, apply greyscale through a colour matrix filter and
 * play a "shine" effect. The shine copies the clip into a half-visible bitmap and shows it only
 * through a narrow skewed mask. A tween slides the mask across the bitmap while its alpha fades in
 * and out, and the clip can optionally pulse in scale. Shine state lives in four fields and is
 * taken down by DestroyShine.
 */
using System;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface;
using static UserInterface.UIUtils;

namespace SwfInterface
{
	public class SwfMovieClip : Control
	{
		public Vector2 Origin { get; private set; }
		/// <summary>
		/// Recorded in OnAdded, so it is empty until the clip is first added to the stage. Shine
		/// sizing depends on it.
		/// </summary>
		public Rectangle DefaultDimensions { get; private set; }
		public bool LoopTimeline { get; set; } = true;

		private bool mGreyScale;
		public bool GreyScale
		{
			get { return mGreyScale; }
			set
			{
				if (mGreyScale == value)
					return;
				var clampedLum = 0.3f;
				// At 0.3 in every colour cell, each output channel becomes 0.3 × (R + G + B),
				// which gives equal grey. Turning greyscale off swaps in the identity matrix under
				// the same filter slot.
				var gsMat = value
					? new Matrix(clampedLum, clampedLum, clampedLum, 0, clampedLum, clampedLum, clampedLum, 0, clampedLum, clampedLum, clampedLum, 0, 0, 0, 0, 1)
					: new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
				var gsFilter = new ColorMatrixFilter(gsMat);
				UpdateFilter(gsFilter);
				mGreyScale = value;
			}
		}

		#region - Constructor
		public SwfMovieClip()
		{
			// The last frame is TotalFrames - 1, clamped to 0 for an empty timeline.
			AddFrameScript(GameMath.Max(TotalFrames - 1, 0), CheckIfLoop);
            AddedToStage += OnAdded;
			RemovedFromStage += OnRemoved;
		}
		#endregion

		#region - OnAdded/Remove Event Callbacks
		protected virtual void OnAdded(object sender, EventArgs e)
		{
			// Captured each time the clip joins the stage, so ResetPosition returns it to where it
			// was last added.
			DefaultDimensions = new Rectangle(X, Y, Width, Height);
			Origin = new Vector2(X, Y);
			Stop();
		}

		protected virtual void OnRemoved(object sender, EventArgs e)
		{
			DestroyShine();
		}
		#endregion

		#region - Functions
		public void ResetPosition() { X = Origin.X; Y = Origin.Y; }

		public bool SwapImage(string uri, MovieClipScaleMode scaleMode = MovieClipScaleMode.ConstrainAll) => LoadImageFromURI(uri, this, scaleMode);

		public void UpdateFilter<T>(T filter) where T : Filter
		{
			var filters = Filters;
			for (var f = 0; f < filters.Length; f++)
			{
				// A filter with the same ID is replaced in place. Otherwise the new filter is
				// appended, so repeated greyscale toggles do not stack filters.
				if (Filters[f].ID == filter.ID)
				{
					filters[f] = filter;
					Filters = filters;
					return;
				}
			}
			Filters = filters.Append(filter);
		}
        #endregion

        #region - Timeline
		protected virtual void CheckIfLoop(MovieClip mc)
		{
			// A single-frame clip always stops, whether or not looping is on.
			if (!LoopTimeline || mc.TotalFrames == 1)
			{
				mc.Stop();
			}
		}

		protected virtual void StopTimeline(MovieClip mc) { mc.Stop(); }
		#endregion

		#region - Shine Animations
		public Action OnShineComplete;
		private Bitmap shineBitmap = null;
		private TweenLiteArgs tweenArgs = null;
		private SwfMovieClip shineContainer = null;
		private TweenLite shineTween = null;

		public void PlayShineAnimation(int delayToStart = 180, bool playScaleAnim = true)
		{
			// The shine refuses to start if the clip has no parent or a shine is already running.
			if (Parent == null || shineContainer != null)
			{
				LogUtils.Error("Cannot play shine animation on " + Name + " as it has not been added to stage.");
				return;
			}
			shineContainer = new SwfMovieClip
			{
				Name = Name + "_Shine",
				MouseEnabled = false,
				MouseChildren = false
			};

			// The snapshot is sized from DefaultDimensions, not the current size, so any scale
			// change after adding does not affect it.
			var bitmapData = new BitmapData((int)DefaultDimensions.Width, (int)DefaultDimensions.Height, true);
			bitmapData.Draw(this);
			shineBitmap = new Bitmap(bitmapData);
			shineBitmap.Advanced(1f, 255, 1f, 255, 1f, 255, 0.5f, 0); // Always half visible.

			shineContainer.AddChild(shineBitmap);

			var shineMask = new Sprite();
			shineMask.Graphics.BeginFill(Color32.White);
			// The mask strip is at most 75 wide and otherwise a tenth of the width. For example, a
			// clip 400 wide gets a strip 40 wide, at 90% of the height.
			shineMask.Graphics.DrawRect(0f, 0f, GameMath.Min(75, DefaultDimensions.Width / 10), DefaultDimensions.Height * 0.9f);
			shineMask.Graphics.EndFill();
			shineMask.Matrix = Matrix.ScaleRotationTranslationMatrix(new Vector3(1f, 1f, 1f),
				new Vector3(0.3f, 0f, 0f), new Vector3(0, 0, 0)); // Insert skew in matrix if need be.
			shineContainer.AddChild(shineMask);

			shineBitmap.Mask = shineMask;
			shineBitmap.Alpha = 0;

			// The mask slides from its start by the bitmap's full width.
			var endPos = shineBitmap.X + shineBitmap.Width;
			tweenArgs = new TweenLiteArgs
			{
				Delay = delayToStart,
				X = endPos,
				OnStart = (tween, param) =>
				{
					if (shineContainer != null)
					{
						var initClipPos = new Vector2(X, Y);
						// The shine container is only added to the clip when the tween starts,
						// after the delay.
						AddChild(shineContainer);

						if (playScaleAnim)
						{
							ScaleX = ScaleY = 0.91f;
							PlayScaleAnim(1.14f, initClipPos, 60, 0, (x, y) => PlayShineAnimEnd(initClipPos));
						}
					}
				},
				OnUpdate = (tween, param) =>
				{
					var progressRatio = ((TweenLite)tween).Ratio;
					// Alpha rises and falls in a triangle: ratio 0.25 gives 0.5, 0.5 gives 1, and
					// 0.75 gives 0.5.
					var alpha = progressRatio > 0.5f ? (2 - 2 * progressRatio): 2 * progressRatio;
					shineBitmap.Alpha = alpha;
				},
				OnComplete = (tween, param) => { OnShineComplete?.Invoke(); },
			};
			shineTween = TweenLite.To(shineBitmap.Mask, 150, tweenArgs);
		}

		public void RetriggerShine()
		{
			DestroyShine();
			// Replays the shine without the scale pulse.
			PlayShineAnimation(180, false);
		}

		/// <summary>
		/// The scale pulse grows from 0.91 to 1.14, then settles at 1, and only then calls
		/// DestroyShine.
		/// </summary>
		private void PlayShineAnimEnd(Vector2 initPos) { PlayScaleAnim(1, initPos, 120, 0, (x, y) => DestroyShine()); }

	    public void DestroyShine()
	    {
			// Off stage, nothing is killed or removed.
			if (Stage == null)
				return;
		    shineTween?.Kill();
		    shineTween = null;
		    RemoveChild(shineContainer);
		    shineContainer = null;
		}

		private void PlayScaleAnim(float newScale, Vector2 initPos, int duration, int delayToStart = 0, TweenDelegate callback = null)
		{
			var initClipWidth = DefaultDimensions.Width;
			var initClipHeight = DefaultDimensions.Height;
			var finalWidth = initClipWidth * newScale;
			var finalHeight = initClipHeight * newScale;
			// Shifting by half the size change keeps the centre still. For example, width 200 at
			// scale 1.14 becomes 228, so X moves by -14.
			var xDelta = (initClipWidth - finalWidth) / 2; // Adj by half the delta since origin is top left.
			var yDelta = (initClipHeight - finalHeight) / 2;
			var newPosX = initPos.X + xDelta;
			var newPosY = initPos.Y + yDelta;
			
			TweenLite.To(this, duration, new TweenLiteArgs
			{
		       Delay = delayToStart,
			   ScaleX = newScale,
			   ScaleY = newScale,
			   X = newPosX,
			   Y = newPosY,
			   OnComplete = callback
			});
		}
		#endregion

		#region - Frame Scripting
		protected void AddFrameScriptByEnum(Enum label, FrameScript script)
		{
			// Lower-cases the enum name, which matches the label convention SwfButtonSimple uses.
			AddFrameScript(label.ToString().ToLower(), script);
		}
		#endregion

		public T GetChildByName<T>(String str) where T : DisplayObject
		{
			return MovieClipExtensions.GetChildByName<T>(this, str);
		}
	}
}
