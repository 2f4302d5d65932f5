/*
 * Declares an empty serializable movie-clip type, used as the Bounds of the set-building bottom
 * container.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class BottomContainerBoundsMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
