/*
 * Defines a movie clip tagged with SetProductionMenu.swf that holds three child clips as public
 * fields. These are a matching border, an icon container and a highlight container, each an empty
 * movie-clip subclass.
 */
namespace SwfInterface.SetProductionMenu
{
	[UserInterface.SwfAsset("Flash/SetProductionMenu.swf")]
	[global::System.Serializable]
	public class AddMinifigContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetProductionMenu.AddMFMatchingBorderMovieClip borderMatch;

		public global::SwfInterface.SetProductionMenu.AddMFIconContainerMovieClip icon;

		public SwfInterface.SetProductionMenu.AddMFHighlightContainerMovieClip iconAdd;
	}
}
