/*
 * Declares an empty serializable movie-clip type, held as Backer by the progress bar container.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class ThresholdBackerMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
