/*
 * Declares classes for elements of the guild management menu, mostly tagged with
 * GuildManageMenu.swf. The member lists pane holds leader and member lists, a member-count field
 * and a filter container. A raid tickets container pairs a title field with a value field.
 */
using Common;


namespace SwfInterface.GuildManage
{
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberRaidTicketsTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberRaidTicketsTitleTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberRaidTicketsTitleHighlightTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberRankTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class YourRankTitleTextField : SwfTextfield
	{
	}
	
	/// <summary>
	/// LeaveGuildButton and its text field type have no SwfAsset attribute, unlike most classes in
	/// this file.
	/// </summary>
	public class LeaveGuildButton : SwfButtonSimple
	{
		public LeaveGuildBtnTextField TF;		
	}
	
	public class LeaveGuildBtnTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberListsPane : SwfMovieClip
	{
		public LeaderMembersList MembersListLeader;		
		public MemberMembersList MembersListMember;		
		/// <summary>
		/// MemberCountTF reuses the MemberRankTextField type rather than a count-specific one.
		/// </summary>
		public MemberRankTextField MemberCountTF;		
		public FilterContainer Filters;		
	}
	
	public class GuildInfoBGNineSlice : SwfNineSlice
	{		
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class PlayerListLevelTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class RaidTicketsContainer : SwfMovieClip
	{
		public MemberRaidTicketsTitleTextField RaidTicketsTitleTF;		
		public MemberRaidTicketsTextField RaidTicketsTF;		
	}
	
	[UserInterface.SwfAsset("Flash/GuildManageMenu.swf")]
	public class SelectAllButton : SwfButtonSimple
	{
	}
	
}
