/*
 * Declares an empty serializable text field, used as the set-building view's TitleTF; it has no
 * asset attribute.
 */
using System;
using UserInterface;

namespace SwfInterface.SetBuildingMenuView
{
	[Serializable]
	public class TitleTextField : SwfTextfield
	{
	}
}
