/*
 * Declares an empty serializable text-field type, held as YieldCoinsText by the yield container.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class YieldTextField : SwfTextfield
	{
	}
}
