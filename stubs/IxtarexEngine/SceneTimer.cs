// Stand-in for the engine's Ixtarex.Engine.SceneTimer: a stopwatch that runs on its world's game time.
namespace Ixtarex.Engine
{
	public class SceneTimer
	{
		private readonly World mWorld;
		private Time mStartTime;

		public SceneTimer(World world) { mWorld = world; }

		public bool Started { get; private set; }

		/// <summary>Game time since StartTimer; zero while stopped.</summary>
		public Time CurrentTime => Started ? mWorld.TotalTime - mStartTime : Time.Zero;

		public void StartTimer()
		{
			mStartTime = mWorld.TotalTime;
			Started = true;
		}

		public void StopTimer() { Started = false; }
	}
}
