/*
 * Declares an empty serializable text-field type, used for both the contributions and threshold
 * texts.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class MFContributionsTextField : SwfTextfield
	{
	}
}
