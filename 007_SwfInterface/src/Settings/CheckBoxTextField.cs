/*
 * Declares an empty serializable text-field type, used as the TF label of ToggleOn and ToggleOff.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class CheckBoxTextField : SwfTextfield
	{
	}
}
