/*
 * Pairs a BuilderSecretDescTextField with a SearchButton exposed as InfoBtn.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SetAbilityDescription : SwfMovieClip
	{
		public BuilderSecretDescTextField TF;

		public SearchButton InfoBtn;
	}
}
