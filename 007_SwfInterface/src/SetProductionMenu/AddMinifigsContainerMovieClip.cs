/*
 * Declares an empty serializable movie-clip type, held as AddMinifigsContainer by the production
 * bottom container.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class AddMinifigsContainerMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
