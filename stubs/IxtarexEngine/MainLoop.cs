// Stand-in for the engine's Ixtarex.Engine.MainLoop: the engine's start. It keeps the native class
// lists the launcher registers, then runs the GameApplication rooted at args[0], frame after frame,
// until the game quits or the process is stopped.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Ixtarex.Engine
{
	public static class MainLoop
	{
		public enum ModeType
		{
			ANDROID_MODE,
		}

		public enum Orientation
		{
			Portrait,
			UpsideDown,
			Landscape,
			LandscapeRight,
		}

		const double kFrameSeconds = 1.0 / 60.0;

		static IntPtr sOsClassNames, sOsClassOffsets, sConstClassNames, sConstClassOffsets;
		static int sOsClassCount, sConstClassCount;

		public static ModeType Mode { get; private set; }
		public static bool IsEditor { get; private set; }
		/// <summary>The running program's file; the launcher roots the game two levels above it.</summary>
		public static string Executable => Environment.ProcessPath;

		/// <summary>The launcher activity is declared landscape.</summary>
		public static Orientation GetOrientation() => Orientation.Landscape;

		/// <summary>Keeps the packed class-name lists for the native side; nothing here reads them.</summary>
		public static void RegisterAndroidJNIClassList(IntPtr osClassNames, IntPtr osClassOffsets, int osClassCount,
			IntPtr constClassNames, IntPtr constClassOffsets, int constClassCount)
		{
			sOsClassNames = osClassNames;
			sOsClassOffsets = osClassOffsets;
			sOsClassCount = osClassCount;
			sConstClassNames = constClassNames;
			sConstClassOffsets = constClassOffsets;
			sConstClassCount = constClassCount;
		}

		/// <summary>
		/// args[0] is the game's root folder, the rest its launch arguments. Creates the application and
		/// its systems, then runs update frames (at most 60 a second) until the game quits, with the
		/// application's context current on this thread throughout.
		/// </summary>
		public static void Start(ModeType mode, string[] args, bool isEditor)
		{
			Mode = mode;
			IsEditor = isEditor;
			using (GameApplication application = new GameApplication(args[0], args.Skip(1).ToArray()))
			using (application.Context.Scope())
			{
				application.Start();
				Stopwatch frame = Stopwatch.StartNew();
				long frames = 0;
				while (!application.IsQuitting)
				{
					frame.Restart();
					application.Update();
					if (++frames % 60 == 0)
						Console.WriteLine("[engine] frame " + frames);
					double rest = kFrameSeconds - frame.Elapsed.TotalSeconds;
					if (rest > 0)
						Thread.Sleep(TimeSpan.FromSeconds(rest));
				}
			}
		}
	}
}
