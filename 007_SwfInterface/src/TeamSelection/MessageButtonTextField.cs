/*
 * Empty SwfTextfield, used as the type of RewardButton's TF field.
 */
namespace SwfInterface.TeamSelection
{
	public class MessageButtonTextField : SwfTextfield
	{
	}
}
