/*
 * Text field types for the achievement rows: claim and go button labels, plus the item title and
 * subtitle, all marked with ActivitiesMenu.swf.
 */
using UserInterface;

namespace SwfInterface.Activities
{
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementsClaimButtonTextField : SwfTextfield {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementsGoButtonTextField : SwfTextfield {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementsListItemSubTitleTextField : SwfTextfield {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementsListItemTitleTextField : SwfTextfield {}
}
