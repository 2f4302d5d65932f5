/*
 * Declares the C# classes that stand for elements of the credits menu, each tagged with the SWF
 * file it belongs to, and links them by field type. The menu view holds the scrolling credits list
 * and a backer, and each list item holds a title field, a subtitle container, a description field
 * and background bounds.
 */
using Common;


namespace SwfInterface.Credits
{
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class SwfCreditsMenuView : UserInterface.MenuView
	{
		/// <summary>
		/// Typed as CreditsList, which derives from SwfScrollableList and, unlike most classes
		/// here, carries no SwfAsset attribute.
		/// </summary>
		public CreditsList CreditsList;		
		public Backer Backer;		
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class HomeBackground : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class BackerBounds : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class SubtitlesContainer : SwfMovieClip
	{
		/// <summary>
		/// Subtitle text sits one level below CreditsListItem, so it is reached as
		/// SubTitles.SubTitleTF rather than directly on the item.
		/// </summary>
		public CreditsListItemSubTitleTextField SubTitleTF;		
	}
	
	public class CreditsList : SwfScrollableList
	{
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class CreditsListItem : SwfMovieClip
	{
		public CreditsListItemTitleTextField TitleTF;		
		public SubtitlesContainer SubTitles;		
		public CreditsListItemInfoTextField DescriptionTF;		
		public BackerBounds BG;		
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class ItemBackerNineSlice : SwfNineSlice
	{		
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class CreditsListItemInfoTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class CreditsListItemSubTitleTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/CreditsMenu.swf")]
	public class CreditsListItemTitleTextField : SwfTextfield
	{
	}
	
	public class Backer : SwfMovieClip
	{
	}
	
}
