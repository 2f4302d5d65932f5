/*
 * Declares an empty serializable text-field type, used for both GraphicsLowTF and GraphicsHighTF.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class BarLowTextField : SwfTextfield
	{
	}
}
