/*
 * Defines a simple button subclass whose only added field is an AddMFIconMovieClip named Icon.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class AddMFButton : global::SwfInterface.SwfButtonSimple
	{
		public SwfInterface.SetProductionMenu.AddMFIconMovieClip Icon;
	}
}
