/*
 * Declares an empty serializable movie-clip type, used twice by the production view for assignment
 * and alignment bounds.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class BoundsMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
