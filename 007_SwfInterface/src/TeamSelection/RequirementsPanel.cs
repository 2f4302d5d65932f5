/*
 * Movie clip pairing a RequirementsPanelTextField with an InfoBackerNineSlice background.
 */
namespace SwfInterface.TeamSelection
{
	public class RequirementsPanel : SwfMovieClip
	{
		public RequirementsPanelTextField TF;

		public InfoBackerNineSlice BG;
	}
}
