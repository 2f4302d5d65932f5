/*
 * Declares an empty serializable movie-clip type, held as Bounds by the production bottom
 * container.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class BottomContainerFrameMovieClip : global::SwfInterface.SwfMovieClip
	{
	}
}
