// Stand-in for the engine's path helper (Ixtarex.Engine.PathExtensions): a data-relative path made absolute under the game's data folder.
namespace Ixtarex.Engine
{
	public static class PathExtensions
	{
		public static string GetAbsolutePath(this string path) => GameApplication.GetAbsolutePath(path);
	}
}
