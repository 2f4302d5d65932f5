/*
 * Root menu view for ActivitiesMenu.swf, holding the tab bar, both scrollable lists, a
 * not-available panel and the guild backdrop.
 */
using UserInterface;

namespace SwfInterface.Activities
{
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class SwfActivitiesMenuView : MenuView 
	{
		public BottomBarRadio BottomBar;
		public NotAvailableContainer NotAvailable;
		public AchievementsList AchievementsList;
		public DailiesList DailiesList;
		public BGNineSlice Guild;
	}
}
