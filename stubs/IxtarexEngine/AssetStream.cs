// Stand-in for the engine's Ixtarex.Engine.AssetStream and TalrolinStream: read streams of the game's files (see GlfStream),
// and mounting a folder of them, or a zip pack (an installed asset), whose files are read from the folder it is extracted to.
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

		/// <summary>The folder that mounting the path reads: the folder itself, or a new folder holding the files of a zip pack.</summary>
		internal static string MountedFolder(string path)
		{
			if (!File.Exists(path)) return path;
			var dir = Directory.CreateTempSubdirectory("glf-zip-").FullName;
			System.IO.Compression.ZipFile.ExtractToDirectory(path, dir);
			return dir;
		}
	}

	public static class TalrolinStream
	{
		public static bool Exists(string path) => GlfStream.Exists(path);
	}
}
