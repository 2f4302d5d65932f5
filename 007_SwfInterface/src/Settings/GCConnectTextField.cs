/*
 * Declares an empty serializable text-field type, used as InfoTF by GameCenterConnect.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GCConnectTextField : SwfTextfield
	{
	}
}
