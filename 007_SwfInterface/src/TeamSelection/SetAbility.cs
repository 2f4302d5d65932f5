/*
 * Holds a name text field, a talisman placeholder, and a SetAbilityDescription in the field named
 * Desciption.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SetAbility : SwfMovieClip
	{
		public BuilderSecretNameTextField TF;

		public SetTalismenPlaceholder Placeholder;

		public SetAbilityDescription Desciption;
	}
}
