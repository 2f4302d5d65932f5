/*
 * Declares an empty serializable text-field type, used as the TF label of LogInButton.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ShortButtonOffTextField : SwfTextfield
	{
	}
}
