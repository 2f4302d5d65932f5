/*
 * Animates a fill child across a background child to show a value from 0 to 1. SetProgress stores
 * a ProgressData and starts the timer. Each tick raises OnStart once per new data, interpolates
 * from Start to End over Duration, and UpdateBar sizes Fill as that fraction of Background's
 * width, raising OnUpdate. Once End is reached the timer stops and OnFinish fires.
 */
using System;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface
{
	/*
	 * \brief Shows a bar of progress to indicate percentages, values, etc.
	 * 
	 * Constructor parameters include:
	 *  - \c bg - The background bitmap
	 *  - \c fill - The progressing bar bitmap
	 * 
	 * When setting it's Width, the Background bitmap's width is used to show a capped progress bar.
	 * The Fill bitmap's width is adjusted as well, to fill the bar appropriately.
	 */

	public class CSProgressBar : Sprite
	{
		public const long kTimerFrequency = 16;
		
		public class ProgressBarEventArgs : EventArgs
		{
			public float Progress { get; private set; }

			public ProgressBarEventArgs(float progress)
			{
				Progress = progress;
			}
		}

		public class ProgressData
		{
			public float Start { get ; private set ; }
			public float End { get ; private set ; }
			public int Duration { get ; private set ; }
			
			public float StartTimeMS { get ; private set ; }
			public float EndTimeMS { get ; private set ; }
			public ProgressData(float start, float end) : this(start, end, 0) {}
			public ProgressData(float start, float end, int duration) : this(start, end, duration, GameApplication.Instance.World.TotalTime) {}
			public ProgressData(float start, float end, int duration, Time startTime)
			{
				Start = GameMath.Clamp(start, 0f, 1f);
				End = GameMath.Clamp(end, 0f, 1f);
				Duration = duration;
				
				StartTimeMS = startTime.Milliseconds;
				// Duration is added straight to the start milliseconds, so it counts milliseconds.
				EndTimeMS = StartTimeMS + Duration;
			}
		}

		private Timer mTimer;
		private bool mIsStarted;

		public event EventHandler<ProgressBarEventArgs> OnFinish;
		public event EventHandler<ProgressBarEventArgs> OnStart;
		public event EventHandler<ProgressBarEventArgs> OnUpdate;
		
		protected DisplayObject Background { get; set; }
		protected DisplayObject Fill { get; set; }
		protected ProgressData Data { get; set; }

		public CSProgressBar(DisplayObject bg, DisplayObject fill) : base() {
			LogUtils.Assert(bg != null && fill != null, "");
			
			mTimer = new Timer(kTimerFrequency);
			mTimer.Tick += OnTick;
			
			Background = bg;
			Fill = fill;
			
			AddChild(Background);
			AddChild(Fill);
			
			PositionElements();
		}

		/// <summary>
		/// Setting Width resizes only Background, and Fill is rescaled from it only the next time
		/// UpdateBar runs.
		/// </summary>
		public override float Width
		{
			get
			{
				return Background.Width;
			}

			set
			{
				Background.Width = value;
			}
		}

		public override float Height
		{
			get
			{
				return Background.Height;
			}

			set
			{
				Background.Height = value;
				Fill.Height = value;
			}
		}

		public virtual void SetProgress(float progress)
		{
			SetProgress(new ProgressData(progress, progress));
		}

		public virtual void SetProgress(ProgressData data)
		{
			Data = data;
			
			// Clearing the flag makes OnStart fire again for the new data.
			mIsStarted = false;
			mTimer.Start();
		}
		
		public virtual void UpdateProgress(float end)
		{
			UpdateProgress(end, 0);
		}
		
		/// <summary>
		/// Keeps the previous Start rather than the value currently shown. With Start 0.2 and a new
		/// end of 0.9 over 500, the bar animates again from 0.2 to 0.9, starting now.
		/// </summary>
		public virtual void UpdateProgress(float end, int duration)
		{
			if (Data == null) {
				Data = new ProgressData(0, end, duration);
			} else {
				Data = new ProgressData(Data.Start, end, duration);
			}
			
			SetProgress(Data);
		}

		void OnTick(object sender, EventArgs e)
		{
			Time currTime = GameApplication.Instance.World.TotalTime;
			float deltaTime = currTime.Milliseconds - Data.StartTimeMS;
			
			// While the start time lies in the future, ticks neither raise OnStart nor draw.
			if (deltaTime < 0) {
				return;
			}
			
			if (!mIsStarted) {
				mIsStarted = true;
				if ( OnStart != null ) {
				OnStart(this, new ProgressBarEventArgs(Data.Start));
			}
			}
						
			// Start 0.2, End 0.8, Duration 1000 and 250 elapsed give a ratio of 0.25 and a
			// progress of 0.35. A Duration of zero or less jumps straight to End.
			float ratio = Data.Duration > 0 ? GameMath.Clamp(deltaTime / Data.Duration, 0, 1) : 1;
			float progress = Data.Start + ((Data.End - Data.Start) * ratio);
			
			UpdateBar(progress);

			if (ratio == 1) {
				mTimer.Stop();
				if ( OnFinish != null ) {
				OnFinish(this, new ProgressBarEventArgs(Data.End));
			}
			}
		}
		
		void UpdateBar(float progress)
		{
			progress = GameMath.Clamp(progress, 0, 1);
			
			// Fill is at least one pixel wide even at zero progress. With a 200-wide background, a
			// progress of 0.35 gives 70.
			Fill.Width = Math.Max(1, Background.Width * progress);
			
			if ( OnUpdate != null ) {
				OnUpdate(this, new ProgressBarEventArgs(progress));
			}
		}

		protected virtual void PositionElements()
		{
			Fill.X = Background.X = 0;

			// Centres Fill vertically: a background at Y 0 with height 20 and a fill of height 10
			// puts Fill at Y 5.
			Fill.Y = Background.Y + (Background.Height / 2) - (Fill.Height / 2);
		}
	}
}
