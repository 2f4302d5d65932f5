/*
 * Declares an empty serializable movie-clip type, used as the BG of the set-building bottom
 * container.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class BottomContainerBGMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
