/*
 * Holds a level file path, empty by default, marked for *.level files.
 */
using Ixtarex.Util;

namespace Common
{

	public sealed class LevelFile
	{
        [FileName("Level", "*.level")]
        public string File { get; set; } = string.Empty;
	}

}
