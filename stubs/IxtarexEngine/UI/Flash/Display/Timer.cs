// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.Timer: fires Tick every Interval
// milliseconds while running. Timers are checked against the clock each frame (FlashEngine.UpdateActiveTimers).
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Timer
	{
		static readonly List<Timer> running = new List<Timer>();

		readonly Stopwatch sinceStart = new Stopwatch();
		readonly Stopwatch sinceTick = new Stopwatch();

		public event EventHandler Tick;

		public Timer(long interval)
		{
			Interval = interval;
		}

		public long Interval { get; set; }

		/// <summary>Stored only: the stand-in always counts real time.</summary>
		public bool UseGameTime { get; set; }

		public bool IsRunning { get; private set; }

		public long ElapsedMillisecondsSinceLastTick { get { return sinceTick.ElapsedMilliseconds; } }

		/// <summary>Milliseconds since Start or Restart.</summary>
		public long GetElapsedTime() { return sinceStart.ElapsedMilliseconds; }

		public void Start()
		{
			if (IsRunning)
				return;
			IsRunning = true;
			sinceStart.Start();
			sinceTick.Start();
			lock (running)
				running.Add(this);
		}

		public void Stop()
		{
			IsRunning = false;
			sinceStart.Stop();
			sinceTick.Stop();
			lock (running)
				running.Remove(this);
		}

		public void Restart()
		{
			Stop();
			sinceStart.Reset();
			sinceTick.Reset();
			Start();
		}

		/// <summary>Fires Tick on this timer if its interval has passed.</summary>
		public void Update()
		{
			if (IsRunning && sinceTick.ElapsedMilliseconds >= Interval)
			{
				sinceTick.Restart();
				Tick?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>Updates every running timer.</summary>
		public static void UpdateAll()
		{
			Timer[] timers;
			lock (running)
				timers = running.ToArray();
			foreach (Timer timer in timers)
				timer.Update();
		}
	}
}
