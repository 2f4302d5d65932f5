/*
 * Declares an empty serializable movie-clip type tagged with the SetProductionMenu.swf asset path.
 */
namespace SwfInterface.SetProductionMenu
{
	[UserInterface.SwfAsset("Flash/SetProductionMenu.swf")]
	[global::System.Serializable]
	public class AddMFIconContainerMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
