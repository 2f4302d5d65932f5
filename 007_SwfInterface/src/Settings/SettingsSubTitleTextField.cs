/*
 * Declares an empty serializable text-field type, used for the sound and chat subtitles.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SettingsSubTitleTextField : SwfTextfield
	{
	}
}
