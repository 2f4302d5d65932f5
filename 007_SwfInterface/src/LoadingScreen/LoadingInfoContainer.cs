/*
 * Movie clip holding one public LoadingInfoTextField child, with no asset attribute.
 */
using UserInterface;

namespace SwfInterface.LoadingScreen
{
	public class LoadingInfoContainer : SwfMovieClip
	{
		public LoadingInfoTextField TF;
	}
}
