/*
 * Defines a simple button subclass whose only added field is an AddMFBtnTextField label named TF.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class DoneButton : SwfButtonSimple
	{
		public AddMFBtnTextField TF;
	}
}
