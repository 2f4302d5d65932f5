/*
 * Declares an empty serializable movie-clip type, held as AlignBounds by the set-building menu
 * view.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class BoundsMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
