/*
 * Declares an empty serializable movie-clip type, held as StatIconContainer by the set-building
 * menu view.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class StatIconContainerMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
