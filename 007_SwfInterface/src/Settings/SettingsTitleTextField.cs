/*
 * Declares an empty serializable text-field type, used for the section titles in both settings
 * modules.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SettingsTitleTextField : SwfTextfield
	{
	}
}
