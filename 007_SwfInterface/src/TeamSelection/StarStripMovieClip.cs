/*
 * Exposes seven StarContainerMovieClip fields, Star1 through Star7, each with its own Fill. There
 * is no array, so any per-star logic must reach each star by its field name.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class StarStripMovieClip : SwfMovieClip
	{
		public StarContainerMovieClip Star1;

		public StarContainerMovieClip Star2;

		public StarContainerMovieClip Star3;

		public StarContainerMovieClip Star4;

		public StarContainerMovieClip Star5;

		public StarContainerMovieClip Star6;

		public StarContainerMovieClip Star7;
	}
}
