/*
 * Declares the classes of Flash/HomeSignHud.swf, and every class here carries SwfAsset.
 * SwfHomeSignHudView has no fields. SignMovieClip holds a notification, a set name text field and
 * a card backer, and the card backer wraps a transparent nine-slice. BuildButton carries its own
 * text field, and the remaining nine-slice classes stand alone.
 */
using Common;
using UserInterface;

namespace SwfInterface.HomeSignHud
{
	[SwfAsset("Flash/HomeSignHud.swf")]
	public class SwfHomeSignHudView : HudView {}

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class BuildButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class ButtonTextField : SwfTextfield { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class CardBackerMovieClip : SwfMovieClip
	{
		public TransparentBackerNineSlice Backer;
	}

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class SignMovieClip : SwfMovieClip
	{
		public Notification Notification;
		public SetNameTextField SetNameTF;
		public CardBackerMovieClip BG;
	}

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class Notification : SwfNotificationClip
	{
		/// <summary>
		/// This Notification is a separate type from the one in FreemiumBar, though both derive
		/// from SwfNotificationClip and hold a TF field.
		/// </summary>
		public NotificationTextField TF;
	}

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class NamePlateBackerNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class TransparentBackerNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class NotificationTextField : SwfTextfield { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class SetNameTextField : SwfTextfield { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice { }

	[SwfAsset("Flash/HomeSignHud.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice { }
}
