/*
 * Declares the gacha popup's element classes, all tagged with Gacha.swf. A RewardList is nested
 * inside ListAnimation, which is nested inside ListContainer, and each RewardListItem carries
 * title, description and amount text fields plus a placeholder clip.
 */
using System.Collections.Generic;

using Common;


namespace SwfInterface.Gacha
{
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class SwfGachaPopupView : UserInterface.PopupView
	{
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class AmountTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class ItemDescriptionTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class ItemTitleTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class ListAnimation : SwfMovieClip
	{
		/// <summary>
		/// The reward list is reached two levels down from ListContainer, through its Animation
		/// field and then this one.
		/// </summary>
		public RewardList List;		
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class ListContainer : SwfMovieClip
	{
		public ListAnimation Animation;		
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class RewardList : SwfScrollableList
	{
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class RewardListItem : SwfMovieClip
	{
		public ItemDescriptionTextField TFDescription;		
		public AmountTextField TFAmount;		
		public ItemTitleTextField TFTitle;		
		public RewardPlaceholder Placeholder;		
	}
	
	[UserInterface.SwfAsset("Flash/Gacha.swf")]
	public class RewardPlaceholder : SwfMovieClip
	{
	}
	
}
