/*
 * Animates chosen properties of one DisplayObject from their current values toward targets.
 * Construction snapshots start values and per-property deltas, and Start records the clock and
 * runs a first Update before handing the tween to TweenMax. Each Update turns elapsed time into a
 * Ratio through the ease delegate and writes start + Ratio × delta to every enabled property. Time
 * comes from TweenMax.ticker's elapsed time, or from a per-update frame counter when UseFrame is
 * set, and a delay postpones the start. Completion can restart the clock for repeats, reversing
 * direction on alternate passes with yoyo. Callbacks report start, update, repeat and completion,
 * and Kill removes the tween from TweenMax.
 */
using System;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{

	public class TweenLite : ITween
	{
		/// <summary>
		/// Set when CurrentTime reaches Duration or by Kill; the next Update then either restarts
		/// for a repeat or raises OnComplete.
		/// </summary>
		public bool IsComplete = false;

		bool ITween.IsComplete
		{
			get { return IsComplete; }
			set { IsComplete = value; }
		}

		public int TagNum
		{
			get { return tagNum; }
			set { tagNum = value; }
		}

		int ITween.Repeat
		{
			get { return Repeat; }
			set { Repeat = value; }
		}

		public float Duration { get; set; } = 0.0f;

		public float CurrentTime { get; private set; } = 0.0f;

		public float Ratio { get; private set; } = 0.0f;

		/// <summary>
		/// Counts remaining restarts: 0 stops at the end, a positive value is decremented per
		/// restart, and a negative value never reaches 0, so the tween restarts indefinitely.
		/// </summary>
		public int Repeat { get; private set; } = 0;

		public int FrameCount { get; private set; } = 0;

		/// <summary>
		/// int.MinValue, the same default To and From pass when no tag is given.
		/// </summary>
		private int tagNum = -2147483648;
		private int repeatCount = 0;
		/// <summary>
		/// Added to startTime, so it is in the same units as the clock: ticker time or frames.
		/// </summary>
		private long delay = 0;
		private bool isBackward = false;
		private bool useFrame = false;
		private bool useYoyo = false;
		private bool useBezier = false;
		/// <summary>
		/// Color adjustments always start at 0 and their factor equals the target, so Ratio ×
		/// factor goes from no change to the full requested value.
		/// </summary>
		private float startBrightness = 0;
		private float factorBrightness = 0;
		private float endBrightness = 0;
		private float startContrast = 0;
		private float factorContrast = 0;
		private float endContrast = 0;
		private float startSaturation = 0;
		private float factorSaturation = 0;
		private float endSaturation = 0;

		/// <summary>
		/// Called as ease(CurrentTime, 0, 1, Duration), so it returns the eased ratio rather than a
		/// property value.
		/// </summary>
		private EaseDelegate ease;
		private static readonly EaseDelegate DefaultEase = Easing.None.EaseNone;

		// onStart
		public TweenDelegate OnStart = null;
		public object OnStartParam = null;
		// onUpdate
		public TweenDelegate OnUpdate = null;
		public object OnUpdateParam = null;
		// onComplete
		public TweenDelegate OnComplete = null;
		public object OnCompleteParam = null;
		// onRepeat
		public TweenDelegate OnRepeat = null;
		public object OnRepeatParam = null;

		private long startTime;
		/// <summary>
		/// The clock reading at which CurrentTime becomes 0.
		/// </summary>
		private long startAndDelayTime;
		private bool useBrightness;
		private bool useSaturation;
		private bool useContrast;
		private bool useTint;
		private bool useX;
		private bool useY;
		private bool useScaleX;
		private bool useScaleY;
		private bool useWidth;
		private bool useHeight;
		private bool useRotationX;
		private bool useRotationY;
		private bool useRotationZ;
		private bool useAlpha;
		private float startX;
		private float factorX;
		private float endX;
		private float startY;
		private float factorY;
		private float endY;
		private float startScaleX;
		private float factorScaleX;
		private float endScaleX;
		private float startScaleY;
		private float factorScaleY;
		private float endScaleY;
		private float startWidth;
		private float factorWidth;
		private float endWidth;
		private float startHeight;
		private float factorHeight;
		private float endHeight;
		private float startRotationX;
		private float factorRotationX;
		private float endRotationX;
		private float startRotationY;
		private float factorRotationY;
		private float endRotationY;
		private float startRotationZ;
		private float factorRotationZ;
		private float endRotationZ;
		private float startAlpha;
		private float factorAlpha;
		private float endAlpha;
		private float[] bezierProp;
		/// <summary>
		/// Indexed [axis, 0, point], with axis 0 for X and 1 for Y, and points start, control and
		/// end.
		/// </summary>
		private float[,,] beziers;
		private int tintColor;
		private float tintR;
		private float tintG;
		private float tintB;
		/// <summary>
		/// These flags step through states on in-range updates: the first sets both, the next
		/// clears isStartFrame, and isUpdateFrame then stays set. isStartFrame is cleared only by a
		/// later in-range update, so OnStart is raised on each update until then, and neither Start
		/// nor a repeat resets the flags.
		/// </summary>
		private bool isStartFrame;
		private bool isUpdateFrame;
		private DisplayObject target;

		public DisplayObject Target
		{
			get { return target; }
			set => target = value;
		}

		public TweenLite(DisplayObject target, int duration, TweenLiteArgs args, bool isBackward, int tagNum)
		{
			// InitProperties reads the target's current values, so target must be non-null
			// whenever a property is animated; the engine is told of the tween only after
			// initialisation.
			this.tagNum = tagNum;
			this.target = target;
			this.Duration = duration;
			InitProperties(args, isBackward);
			Ixtarex.Engine.FlashEngine.Instance.OnObjectCreated(this);
		}

		~TweenLite()
		{
			target = null;
		}

		public static TweenLite To(DisplayObject target, int duration, TweenLiteArgs vars, int tagNum = -2147483648)
		{
			// Because Start runs one Update before returning, the target already shows the first
			// eased values when To returns.
			TweenLite tweenLite = new TweenLite(target, duration, vars, false, tagNum);
			tweenLite.Start();
			return tweenLite;
		}

		[Obsolete("This doesn't actually work, DH6 hasen't seem to have updated it either.")]
		public static TweenLite From(DisplayObject target, int duration, TweenLiteArgs vars, int tagNum = -2147483648)
		{
			// With isBackward true, only X, Y and the Bezier path swap start and end; other
			// properties still run from the current value to the given one.
			TweenLite tweenLite = new TweenLite(target, duration, vars, true, tagNum);
			tweenLite.Start();
			return tweenLite;
		}

		private void InitProperties(TweenLiteArgs args, bool isBackward)
		{
			this.isBackward = isBackward;

			useX = args.X.HasValue;
			useY = args.Y.HasValue;
			useScaleX = args.ScaleX.HasValue;
			useScaleY = args.ScaleY.HasValue;
			useWidth = args.Width.HasValue;
			useHeight = args.Height.HasValue;
			useRotationX = args.RotationX.HasValue;
			useRotationY = args.RotationY.HasValue;
			useRotationZ = args.RotationZ.HasValue;
			useAlpha = args.Alpha.HasValue;
			useFrame = args.UseFrame;
			useYoyo = args.UseYoyo;
			Repeat = args.Repeat;
			useBrightness = args.Brightness.HasValue;
			useSaturation = args.Saturation.HasValue;
			useContrast = args.Contrast.HasValue;
			useBezier = args.BezierProp != null;
			useTint = args.Tint.HasValue;

			delay = args.Delay;
			OnComplete = args.OnComplete;
			OnCompleteParam = args.OnCompleteParam;
			OnStart = args.OnStart;
			OnStartParam = args.OnStartParam;
			OnUpdate = args.OnUpdate;
			OnUpdateParam = args.OnUpdateParam;
			OnRepeat = args.OnRepeat;
			OnRepeatParam = args.OnRepeatParam;

			if (useX) {
				endX = isBackward ? target.X : args.X.Value;
				startX = isBackward ? args.X.Value : target.X;
				// Deltas are stored once: with target.X 100 and args.X 250, factorX is 150, and
				// Ratio 0.4 puts X at 160.
				factorX = endX - startX;
			}
			if (useY) {
				endY = isBackward ? target.Y : args.Y.Value;
				startY = isBackward ? args.Y.Value : target.Y;
				factorY = endY - startY;
			}
			if (useScaleX) {
				endScaleX = args.ScaleX.Value;
				startScaleX = target.ScaleX;
				factorScaleX = endScaleX - startScaleX;
			}
			if (useScaleY) {
				endScaleY = args.ScaleY.Value;
				startScaleY = target.ScaleY;
				factorScaleY = endScaleY - startScaleY;
			}
			if (useWidth) {
				endWidth = args.Width.Value;
				startWidth = target.Width;
				factorWidth = endWidth - startWidth;
			}
			if (useHeight) {
				endHeight = args.Height.Value;
				startHeight = target.Height;
				factorHeight = endHeight - startHeight;
			}
			if (useRotationX) {
				endRotationX = args.RotationX.Value;
				startRotationX = target.RotationX;
				factorRotationX = endRotationX - startRotationX;
			}
			if (useRotationY) {
				endRotationY = args.RotationY.Value;
				startRotationY = target.RotationY;
				factorRotationY = endRotationY - startRotationY;
			}
			if (useRotationZ) {
				endRotationZ = args.RotationZ.Value;
				startRotationZ = target.RotationZ;
				factorRotationZ = endRotationZ - startRotationZ;
			}
			if (useAlpha) {
				endAlpha = args.Alpha.Value;
				startAlpha = target.Alpha;
				factorAlpha = endAlpha - startAlpha;
			}
			if (useBezier) {
				bezierProp = args.BezierProp;
				// BezierProp needs at least four values, a control point in 0 and 1 and an end
				// point in 2 and 3; the curve starts at the target's current position.
				InitBezierProp(target.X, target.Y, new[,] { { args.BezierProp[0], args.BezierProp[1] }, { args.BezierProp[2], args.BezierProp[3] } });
			}
			if (useBrightness) {
				startBrightness = 0;
				factorBrightness = args.Brightness.Value;
				endBrightness = args.Brightness.Value;
			}
			if (useSaturation) {
				startSaturation = 0;
				factorSaturation = args.Saturation.Value;
				endSaturation = args.Saturation.Value;
			}
			if (useContrast) {
				startContrast = 0;
				factorContrast = args.Contrast.Value;
				endContrast = args.Contrast.Value;
			}
			if (useTint) {
				tintColor = args.Tint.Value;
			}
			// A null ease falls back to linear EaseNone.
			ease = args.Ease == null ? DefaultEase : args.Ease;
		}
		protected void InitBezierProp(float startX, float startY, float[,] beziers)
		{
			// When backward, the curve starts at the end point from BezierProp and ends at the
			// target's current position, keeping the same control point.
			if (isBackward) {
				startX = bezierProp[2];
				startY = bezierProp[3];
				beziers[0, 0] = bezierProp[0];
				beziers[0, 1] = bezierProp[1];
				beziers[1, 0] = target.X;// its target property of TweenLite object
				beziers[1, 1] = target.Y;
			}

			float[,] data = new float[2, 3] {
				{ startX, beziers[0, 0], beziers[1, 0] },
				{ startY, beziers[0, 1], beziers[1, 1] }
			};

			float[,,] beziers3 = new float[2, 1, 3] {
				{ { data[0, 0], data[0, 1], data[0, 2] } },
				{ { data[1, 0], data[1, 1], data[1, 2] } }
			};

			this.beziers = beziers3;
		}

		private void Start()
		{
			// FrameCount is reset first, so in frame mode startTime is 0. The first Update runs
			// before TweenMax.Add, so the initial state is applied immediately.
			FrameCount = 0;
			startTime = useFrame ? FrameCount : TweenMax.ticker.GetElapsedTime();
			startAndDelayTime = startTime + delay;
			isStartFrame = false;
			isUpdateFrame = false;
			IsComplete = false;
			Update();
			TweenMax.Add(this);
		}

		public void Update()
		{
			// A missing or disposed target kills the tween instead of animating it.
			if (target == null || target.IsDisposed) {
				Kill();
			}
			else {
				if (IsComplete) {
					if (Repeat != 0) {//repeat
						// A restart re-reads the clock and bumps repeatCount, whose parity drives
						// yoyo; the update then continues below from the new start.
						FrameCount = 0;
						repeatCount++;
						startTime = useFrame ? FrameCount : TweenMax.ticker.GetElapsedTime();
						startAndDelayTime = startTime + delay;
						IsComplete = false;
						if (Repeat > 0) {
							Repeat--;
						}
						if (OnRepeat != null) {
							OnRepeat(this, OnRepeatParam);
						}
					}
					else {
						// Without repeats, each Update made while complete raises OnComplete and
						// returns without touching the target.
						if (OnComplete != null) {
							OnComplete(this, OnCompleteParam);
						}
						return;
					}
				}

				// Frame mode pre-increments FrameCount: with delay 2, the first two updates give
				// CurrentTime -1 and 0 and return early, and the third gives 1.
				CurrentTime = (useFrame ? ++FrameCount : TweenMax.ticker.GetElapsedTime()) - startAndDelayTime;
				if (CurrentTime >= Duration) {
					// Ratio is set to exactly 1 without calling the ease, so properties land on
					// their end values even with overshooting curves.
					IsComplete = true;
					CurrentTime = Duration;
					Ratio = 1;
				}
				else if (CurrentTime <= 0) {
					Ratio = 0;
					// Without a delay, the code falls through and applies the start values at
					// Ratio 0; with one, it leaves the target untouched until time starts.
					if (delay > 0) {
						return;
					}
				}
				else {
					if (!isStartFrame && !isUpdateFrame) {
						isStartFrame = isUpdateFrame = true;
					}
					else if (isStartFrame && isUpdateFrame) {
						isStartFrame = false;
					}
					Ratio = (float)ease(CurrentTime, 0, 1, Duration);
				}

				// On odd passes the ratio is mirrored, so Repeat 1 with yoyo plays forward and
				// then back to the start values.
				if (useYoyo && repeatCount % 2 == 1) {
					Ratio = 1 - Ratio;
				}
				if (useX) target.X = startX + (Ratio * factorX);
				if (useY) target.Y = startY + (Ratio * factorY);
				if (useScaleX) target.ScaleX = startScaleX + (Ratio * factorScaleX);
				if (useScaleY) target.ScaleY = startScaleY + (Ratio * factorScaleY);
				if (useWidth) target.Width = startWidth + (Ratio * factorWidth);
				if (useHeight) target.Height = startHeight + (Ratio * factorHeight);
				if (useRotationX) target.RotationX = startRotationX + (Ratio * factorRotationX);
				if (useRotationY) target.RotationY = startRotationY + (Ratio * factorRotationY);
				if (useRotationZ) target.RotationZ = startRotationZ + (Ratio * factorRotationZ);
				if (useAlpha) target.Alpha = startAlpha + (Ratio * factorAlpha);
				if (useBezier) ChangeBezierFactor(Ratio);
				if (useTint) {
					// The tint color is scaled by Ratio.
					ChangeTintFactor(Ratio);
					TweenMax.Tint(target, tintR, tintG, tintB);
				}
				// Brightness, contrast and saturation are sent together, each scaled by Ratio; a
				// component not requested keeps factor 0.
				if (useBrightness || useContrast || useSaturation) TweenMax.SetColorMatrix(target, factorBrightness * Ratio, factorContrast * Ratio, factorSaturation * Ratio);
				if (isStartFrame && OnStart != null) OnStart(this, OnStartParam);

				if (isUpdateFrame)
					OnUpdate?.Invoke(this, OnUpdateParam);
			}
		}

		private void ChangeTintFactor(float n)
		{
			// Unpacks red, green and blue from bits 16-23, 8-15 and 0-7 and scales them: tint
			// 0xFF8000 at 0.5 gives 127.5, 64 and 0.
			tintR = ((tintColor >> 16 & 0xFF) * n);
			tintG = ((tintColor >> 8 & 0xFF) * n);
			tintB = ((tintColor & 0xFF) * n);
		}

		private void ChangeBezierFactor(float n)
		{
			// Quadratic Bezier written as P0 + n(2(1-n)(P1-P0) + n(P2-P0)), which equals (1-n)²P0
			// + 2n(1-n)P1 + n²P2. With P0 0, P1 100, P2 0 and n 0.5, X is 50; at n 1 the end point
			// is assigned directly.
			if (n == 1) {
				target.X = beziers[0, 0, 2];
				target.Y = beziers[1, 0, 2];
			}
			else {
				target.X = beziers[0, 0, 0] + n * (2 * (1 - n) * (beziers[0, 0, 1] - beziers[0, 0, 0]) + n * (beziers[0, 0, 2] - beziers[0, 0, 0]));
				target.Y = beziers[1, 0, 0] + n * (2 * (1 - n) * (beziers[1, 0, 1] - beziers[1, 0, 0]) + n * (beziers[1, 0, 2] - beziers[1, 0, 0]));
			}
		}

		public void Kill()
		{
			// Zeroing Repeat keeps a later Update from restarting the tween; Kill itself raises no
			// OnComplete.
			IsComplete = true;
			Repeat = 0;
			TweenMax.Remove(this);
		}
	}
}
