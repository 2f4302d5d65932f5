/*
 * More ActivitiesMenu.swf wrappers: image holders, a reward item text, a progress label and the
 * notification badge that the bottom bar tabs carry. Notification alone derives from
 * SwfNotificationClip and has no SwfAsset mark.
 */
using UserInterface;

namespace SwfInterface.Activities
{
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class MinifigBacker : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class MinifigImage : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class NavBackerContainer : SwfMovieClip {}

	public class Notification : SwfNotificationClip
	{
		public NotificationTextField TF;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ProgressTextField : SwfTextfield {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class RewardImageContainer : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class RewardItemTextField : SwfTextfield {}
}
