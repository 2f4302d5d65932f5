using UserInterface;

namespace SwfInterface.GuildSearch
{
    /// <summary>
    /// 
    /// Instance Features
    /// 
    /// All Inherit From Base SwfCheckBox
    /// NumMembersTF
    /// 
    /// Usage
    /// 
    /// Checkbox Instances For Utilization In The FilterRadio Compenent
    /// </summary>
    public class FilterRadio : SwfRadio
	{
		/// <summary>
		/// There are five filter options, all of the same checkbox type. The option is told apart
		/// only by field name.
		/// </summary>
		public GenericCheckBox NumMembersCheckBox;
		public GenericCheckBox PowerCheckBox;
		public GenericCheckBox RaidPointsCheckBox;
		public GenericCheckBox RecentActivityCheckBox;
		public GenericCheckBox SuggestedCheckBox;
    }
}
