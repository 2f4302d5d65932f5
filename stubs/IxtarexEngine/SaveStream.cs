// Stand-in for the engine's Ixtarex.Engine.SaveStream: files of the player's save folder.
using System.IO;

namespace Ixtarex.Engine
{
	public static class SaveStream
	{
		static string Full(string name) => Path.Combine(GlfStream.SavePath, name);

		public static bool Exists(string name) => File.Exists(Full(name));

		public static string ReadAllText(string name) => File.ReadAllText(Full(name));

		public static StreamWriter OpenWrite(string name)
		{
			var path = Full(name);
			var dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			return new StreamWriter(path, false);
		}
	}
}
