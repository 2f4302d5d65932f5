/*
 * Declares an empty serializable text-field type, used as LanguageCurrentTF in both settings
 * modules.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class LanguagePlaceholderTextField : SwfTextfield
	{
	}
}
