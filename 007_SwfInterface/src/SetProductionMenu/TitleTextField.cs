/*
 * Declares an empty serializable text-field type, held as TitleText by the production menu view.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class TitleTextField : SwfTextfield
	{
	}
}
