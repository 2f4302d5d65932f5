/*
 * SwfNotificationClip subclass exposing one NotificationTextField as TF.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class Notification : SwfNotificationClip
	{
		public NotificationTextField TF;
	}
}
