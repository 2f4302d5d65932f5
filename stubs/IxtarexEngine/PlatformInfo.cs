// Stand-in for the engine's device information (Ixtarex.Engine.PlatformInfo): the platform the launcher runs as, the screen the
// host gives (a settable size and density; inches are pixels over density), the free space of the disk the program runs from,
// no safe-area insets, and no orientation of its own (-1: the main loop's is used).
using System.IO;

namespace Ixtarex.Engine
{
	public static class PlatformInfo
	{
		public enum PlatformType { Android, iOS }

		public struct SafeAreaInsets
		{
			public float Top, Bottom, Left, Right;
		}

		public struct DiskSpaceInfo
		{
			public ulong Available, Total;
		}

		public static PlatformType CurrentPlatform { get; set; } = PlatformType.Android;

		public static int ScreenPixelWidth { get; set; } = 1280;
		public static int ScreenPixelHeight { get; set; } = 720;
		/// <summary>Dots per inch; 160 is the baseline density of the platform.</summary>
		public static float DensityDpi { get; set; } = 160f;
		public static float ScreenInchWidth => ScreenPixelWidth / DensityDpi;
		public static float ScreenInchHeight => ScreenPixelHeight / DensityDpi;

		public static SafeAreaInsets GetSafeAreaInsets() => new SafeAreaInsets();

		public static int GetOrientation() => -1;

		public static DiskSpaceInfo GetDiskSpaceInfo()
		{
			var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Directory.GetCurrentDirectory())));
			return new DiskSpaceInfo { Available = (ulong)drive.AvailableFreeSpace, Total = (ulong)drive.TotalSize };
		}
	}
}
