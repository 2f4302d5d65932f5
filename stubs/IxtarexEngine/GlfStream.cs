// Stand-in for the engine's Ixtarex.Engine.GlfStream: reads the game's files, named relative to the data path
// (or to a mounted folder or zip pack pushed with AddZipPath), and the save and cache folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtarex.Engine
{
	public class GlfStream : FileStream
	{
		public static string DataPath { get; set; } = "";
		public static string SavePath { get; set; } = "";
		public static string CachePath { get; set; } = "";

		static readonly List<string> mounted = new List<string>();

		public GlfStream(string path) : base(Resolve(path) ?? Path.Combine(DataPath, path.TrimStart('/')), FileMode.Open, FileAccess.Read) { }

		/// <summary>The full path of the file: the last mounted folder that has it, else the data path's; null if none has it.</summary>
		public static string Resolve(string path)
		{
			if (Path.IsPathRooted(path) && File.Exists(path)) return path;
			var rel = path.TrimStart('/', '\\');
			for (int i = mounted.Count - 1; i >= 0; i--)
			{
				var p = Path.Combine(mounted[i], rel);
				if (File.Exists(p)) return p;
			}
			var d = Path.Combine(DataPath, rel);
			return File.Exists(d) ? d : null;
		}

		public static bool Exists(string path) => !string.IsNullOrEmpty(path) && Resolve(path) != null;

		public static void InvalidateExistsCache(string path) { }

		public static void AddZipPath(string path) => mounted.Add(AssetStream.MountedFolder(path));

		public static void PopZip()
		{
			if (mounted.Count > 0) mounted.RemoveAt(mounted.Count - 1);
		}

		public static string ReadAllText(string path) => File.ReadAllText(Resolve(path) ?? throw new FileNotFoundException(path));

		/// <summary>Files under the data-relative folder matching the pattern, as "/relative/path".</summary>
		public static IEnumerable<string> EnumerateFiles(string folder, string pattern)
		{
			var dir = Path.Combine(DataPath, folder.TrimStart('/'));
			if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
			return Directory.EnumerateFiles(dir, pattern, SearchOption.AllDirectories)
				.Select(f => "/" + Path.GetRelativePath(DataPath, f).Replace('\\', '/'));
		}
	}
}
