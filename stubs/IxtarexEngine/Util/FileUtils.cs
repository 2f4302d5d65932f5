// Stand-in for the engine's Ixtarex.Util.FileUtils: reading and writing a JSON object as a text file.
using System.IO;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
	public static class FileUtils
	{
		public static JObject LoadJsonFromFile(string path) => JObject.Parse(File.ReadAllText(path));

		public static void WriteJsonInFile(string path, JObject json) => File.WriteAllText(path, json.ToString());
	}
}
