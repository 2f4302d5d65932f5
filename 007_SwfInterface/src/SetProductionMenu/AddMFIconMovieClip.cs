/*
 * Declares an empty serializable movie-clip type, held as Icon by AddMFButton.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class AddMFIconMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
