/*
 * Declares an empty serializable text-field type, used as YieldBonusValueText inside each yield
 * bonus container.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class BonusTextField : SwfTextfield
	{
	}
}
