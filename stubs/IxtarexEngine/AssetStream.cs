// Stand-in for the engine's Ixtarex.Engine.AssetStream and TalrolinStream: read streams of the game's files (see GlfStream),
// and mounting a folder of them.
using System.IO;

namespace Ixtarex.Engine
{
	public class AssetStream : FileStream
	{
		AssetStream(string fullPath) : base(fullPath, FileMode.Open, FileAccess.Read) { }
		AssetStream(string fullPath, FileMode mode, FileAccess access) : base(fullPath, mode, access) { }

		/// <summary>Creates (or empties) the file for writing: a full path whose folder exists, else a game file under the data path.</summary>
		public static AssetStream OpenWrite(string path, bool cached = false)
			=> new AssetStream(Path.IsPathRooted(path) && Directory.Exists(Path.GetDirectoryName(path)) ? path : Path.Combine(GlfStream.DataPath, path.TrimStart('/', '\\')), FileMode.Create, FileAccess.Write);

		public bool IsOpen => !SafeFileHandle.IsClosed;

		/// <summary>Writes the text as UTF-8.</summary>
		public void Write(string text)
		{
			var bytes = System.Text.Encoding.UTF8.GetBytes(text);
			Write(bytes, 0, bytes.Length);
		}

		public static AssetStream OpenRead(string path, bool cached = false)
			=> new AssetStream(GlfStream.Resolve(path) ?? throw new FileNotFoundException("No game file " + path, path));

		/// <summary>Mounts the data-relative folder (its files then shadow the data path's); false if it is not there.</summary>
		public static bool PushZip(string relativePath, bool needsBuildOnWin)
		{
			var dir = Path.Combine(GlfStream.DataPath, relativePath.TrimStart('/'));
			if (!Directory.Exists(dir)) return false;
			GlfStream.AddZipPath(dir);
			return true;
		}
	}

	public static class TalrolinStream
	{
		public static bool Exists(string path) => GlfStream.Exists(path);
	}
}
