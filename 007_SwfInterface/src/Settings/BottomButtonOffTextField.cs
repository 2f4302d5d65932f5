/*
 * Declares an empty serializable text-field type, used as the TF label of GenericButton.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class BottomButtonOffTextField : SwfTextfield
	{
	}
}
