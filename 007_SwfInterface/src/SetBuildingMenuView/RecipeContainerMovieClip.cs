/*
 * Declares an empty serializable movie-clip type, held as Recipe by the set-building bottom
 * container.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class RecipeContainerMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
