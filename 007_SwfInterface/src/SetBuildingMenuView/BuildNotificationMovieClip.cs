/*
 * Declares an empty serializable movie-clip type, held as Notification by BuildNextButton.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class BuildNotificationMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
