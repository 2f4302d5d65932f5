using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Class Wrapper For The Reward Cell/Grid
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class RewardItem : SwfMovieClip
	{
        /// <summary>
        /// Every reward cell bundles its day label, checkmark, art slot, goal background, glow and
        /// selection marker, so game code can switch each one on or off separately.
        /// </summary>
        public DayContainer Day;
		public Checkmark Checkmark; //temp Checkmark Instance Preconfigured
		public RewardPlaceholder ItemPlaceholder; //Preconfigured Placeholder For An Item, Place Art In The Ref
		public GoalBG GoalBG; //Background Of Goal Cell
		public ItemBGGlow Glow; //Item Background
		public SmallSelectedCircle Selected;
	}
}
