/*
 * Animates a horizontal progress bar made of a background and a fill clip, plus a white tail
 * sprite placed beneath the fill. With a duration, a timer created with an interval of 16 calls
 * UpdateBar. The first pass snaps the fill to the end value and raises OnStart; later passes
 * shrink the tail and raise OnUpdate. When the tail is no wider than the fill, the tail is matched
 * to the fill and hidden, the timer stops and OnFinish is raised. A zero duration runs one pass
 * and finishes at once. Virtual members let subclasses replace measuring, drawing and layout.
 */
using System;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class SwfDelayedProgressBar : SwfInterface.SwfMovieClip
    {
        public enum FillDirection { Left, Right }

        public event EventHandler<CSProgressBar.ProgressBarEventArgs> OnFinish;
        public event EventHandler<CSProgressBar.ProgressBarEventArgs> OnStart;
        public event EventHandler<CSProgressBar.ProgressBarEventArgs> OnUpdate;

        FillDirection mDirection = FillDirection.Left;
        /// <summary>
        /// Setting the direction re-lays out fill and tail immediately.
        /// </summary>
        public FillDirection Direction { get => mDirection; set { mDirection = value; PositionElements(); } }

        protected DisplayObject Background { get; set; }
        protected DisplayObject Fill { get; set; }
        protected DisplayObject Tail { get; set; }
        /// <summary>
        /// Start, End and Duration of the current run, plus the StartTimeMS that UpdateBar measures
        /// elapsed time from.
        /// </summary>
        protected CSProgressBar.ProgressData Data { get; set; }

        Timer mTimer;
        /// <summary>
        /// Cleared by every SetProgress, so the next UpdateBar pass repeats the start step.
        /// </summary>
        bool mIsStarted;

        public SwfDelayedProgressBar() : base()
        {
            Init(GetBackgroundClip(), GetFillClip());
        }
        /// <summary>
        /// Useful if you have a clip that can swap in and out between different progress bars.
        /// </summary>
        public SwfDelayedProgressBar(DisplayObject background, DisplayObject fill)
        {
            Init(background, fill);
        }

        /// <param name="duration">In milliseconds. If set to 0, snaps to progress without tween.</param>
        public void SetProgress(float progress, int duration = 0)
        {
            // Start and end are both the target, so the fill simply moves to it.
            SetProgress(new CSProgressBar.ProgressData(progress, progress, duration));
        }

        /// <summary>
        /// Add delayed progress to the bar.
        /// </summary>
        public void SetProgress(CSProgressBar.ProgressData data)
        {
            // With a nonzero duration nothing changes until the first timer tick.
            Data = data;
            mIsStarted = false;
            if(data.Duration == 0)
            {
                UpdateBar();
            }
            else
            {
                mTimer.Start();
            }
        }

        /// <summary>
        /// Modify the progress bar to go to a new percentage.
        /// </summary>
        public void UpdateProgress(float end, int duration = 0)
        {
            // A run starts from the previous end. Example: UpdateProgress(0.4) followed by
            // UpdateProgress(0.7, 500) animates from 0.4 to 0.7 over 500 ms.
            Data = (Data == null) 
                 ? new CSProgressBar.ProgressData(0, end, duration)
                 : new CSProgressBar.ProgressData(Data.End, end, duration);
            SetProgress(Data);
        }

        /// <summary>
        /// Requires child clip called "bg"
        /// </summary>
        DisplayObject GetBackgroundClip()
        {
            var bg = GetChildByName("bg");
            LogUtils.Assert(bg != null, "BG Clip not found.");

            return bg;
        }

        /// <summary>
        /// Requires child clip called "fill"
        /// </summary>
        DisplayObject GetFillClip()
        {
            var fill = GetChildByName("fill");
            LogUtils.Assert(fill != null, "Fill Clip not found.");

            return fill;
        }

        void Init(DisplayObject background, DisplayObject fill)
        {
            Background = background;
            Fill = fill;

            // Only asserts; initialisation continues even with missing clips.
            LogUtils.Assert(GetHasNeededParts(), "Progress bar is missing needed clips. Check that clips for fill and/or backer have been set up correctly.");

            // Created once per bar and reused: SetProgress starts it and UpdateBar stops it.
            mTimer = new Timer(16);
            mTimer.Tick += OnTick;

            PositionElements();
        }

        void OnTick(object sender, EventArgs e) => UpdateBar();

        protected virtual bool GetHasNeededParts()
        {
            return Background != null && Fill != null;
        }

        protected virtual bool GetIsTailCaughtUpToFill()
        {
            // True while the tail is wider than the fill, meaning some trail is left to shrink.
            return Tail.Width > Fill.Width;
        }

        void UpdateBar()
        {
            Time totalTime = GameApplication.Instance.World.TotalTime;
            // A StartTimeMS in the future makes every pass return early until that time, which
            // delays the animation.
            float timeElapsedMS = totalTime.Milliseconds - Data.StartTimeMS;
            if (timeElapsedMS < 0)
                return;

            if (!mIsStarted)
            {
                mIsStarted = true;
                // Start plus the span is End. For example, Start 0.8 and End 0.3 give 0.3, so a
                // decrease drops the fill straight to 0.3 and leaves the wider tail to shrink
                // toward it.
                float endProgressPercent = Data.Start + (Data.End - Data.Start);
                UpdateFillPercent(endProgressPercent);
                // Hidden at zero because the fill width never goes below 1 pixel.
                Fill.Alpha = (endProgressPercent > 0) ? 1 : 0;
                OnStart?.Invoke(this, new CSProgressBar.ProgressBarEventArgs(Data.Start));
            }

            // Elapsed fraction of the duration, clamped to 0..1; 250 ms into a 1000 ms run gives
            // 0.25. In this class it only feeds OnUpdate.
            float progress = (Data.Duration > 0) ?  GameMath.Clamp(timeElapsedMS / (float)Data.Duration, 0, 1) : 1;
            UpdateTail(progress);

            PositionElements();

            // Finishes once the tail is no wider than the fill, or at once for a zero duration.
            if (!GetIsTailCaughtUpToFill() || Data.Duration == 0)
            {
                UpdateTailToFillPercent();

                Tail.Alpha = 0;
                mTimer.Stop();        
                OnFinish?.Invoke(this, new CSProgressBar.ProgressBarEventArgs(Data.End));
            }
        }

        protected virtual void UpdateFillPercent(float progress)
        {
            Fill.Width = Math.Max(1, Background.Width * progress);
        }

        protected virtual void UpdateTailToFillPercent()
        {
            Tail.Width = Fill.Width;
        }

        protected virtual void UpdateTail(float progress)
        {
            float startFillWidth = Background.Width * Data.Start;
            progress = GameMath.Clamp(progress, 0, 1);
            // Shrinks by a fiftieth of the background width per call, never below 1. A 200-pixel
            // background loses 4 pixels per tick, so a 100-pixel gap closes in 25 ticks.
            Tail.Width = GameMath.Max(1, Tail.Width - (Background.Width / 50));
            Tail.Alpha = (Tail.Width > 1) ? 1 : 0;

            InvokeOnUpdate(progress);
        }

        /// <summary>
        /// Creates the tail on first use. Then, for Left, fill and tail align to the background's
        /// left edge; for Right, the fill's right edge meets the background's and the tail ends one
        /// pixel inside the fill's right edge. The fill is centred vertically on the background.
        /// </summary>
        protected virtual void PositionElements()
        {
            if (Tail == null)
            {
                Tail = GenerateTail(Fill);
                Tail.X = Fill.X;
                Tail.Y = Fill.Y;
                // The trail is inserted at the fill's index, directly beneath it, so it draws behind the
                // fill.
                Fill.Parent.AddChildAt(Tail, GameMath.Max(Fill.Parent.GetChildIndex(Fill), 0));
            }

            if (Direction == FillDirection.Left)
            {
                Fill.X = Background.X;
                Tail.X = Fill.X;
            }
            else
            {
                // Background at X 10 with width 200 and a 50-pixel fill puts the fill at X 160.
                Fill.X = Background.X + Background.Width - Fill.Width;
                Tail.X = Fill.X + Fill.Width - Tail.Width - 1;
            }

            Fill.Y = Background.Y + (Background.Height / 2f) - (Fill.Height / 2f);
            Tail.Y = Fill.Y;
        }

        protected virtual DisplayObject GenerateTail(DisplayObject fill)
        {
            Sprite newTail = new Sprite();
            newTail.Graphics.BeginFill(0xFFFFFF);
            // A solid white rectangle the size of the fill when the tail is created.
            newTail.Graphics.DrawRect(0, 0, fill.Width, fill.Height);
            newTail.Graphics.EndFill();

            return newTail;
        }

        void Setup()
        {
            OnStart += OnProgressStart;
            AddChildAt(Tail, GetChildIndex(Fill));
        }

        protected virtual void OnProgressStart(object sender, CSProgressBar.ProgressBarEventArgs e)
        {
            // Sets the tail to End's share of the background width, with End clamped to 0..1.
            Tail.Width = Background.Width * GameMath.Clamp(Data.End, 0, 1);
        }

        protected void InvokeOnUpdate(float progress)
        {
            OnUpdate?.Invoke(this, new CSProgressBar.ProgressBarEventArgs(progress));
        }
    }
}
