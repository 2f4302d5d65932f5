/*
 * Declares an empty serializable text-field type, shared by all three connection panels as
 * ConnectedTF.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ConnectedTextField : SwfTextfield
	{
	}
}
