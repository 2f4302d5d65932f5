/*
 * Movie clip holding two typed text fields, TitleTF and MaxTF, and nothing else.
 */
namespace SwfInterface.AbilityPanel
{
	public class MaxLevelContainer : SwfMovieClip
	{
		public MaxLevelObtainedTextField TitleTF;

		public MaxLevelTextField MaxTF;
	}
}
