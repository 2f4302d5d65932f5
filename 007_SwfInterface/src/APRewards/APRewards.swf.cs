/*
 * Binds a rewards popup whose root view holds only a bottom buttons container and a touch layer
 * clip. The container holds a skip button and a loot button; the loot button carries centered,
 * plain and cost text fields plus a currency placeholder. The remaining reward item, module,
 * notification pip and button nine-slice types declare the asset path and, apart from small
 * placeholder or text fields, nothing else.
 */
using UserInterface;

namespace SwfInterface.APRewards 
{
	[SwfAsset("Flash/APRewards.swf")]
	public class APRewardsPopupView:PopupView
	{
		
				public BottomButtonsContainer Buttons;
		public TouchLayer TouchLayer;
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class BackgroundFill:SwfMovieClip
	{
		}

	public class BottomButtonsContainer:SwfMovieClip
	{
		
				public SkipButton SkipBtn;
		/// <summary>
		/// This field is named SimBtn but is typed LootButton, so code reaching the loot button
		/// goes through this name.
		/// </summary>
		public LootButton SimBtn;
		}

	public class LootButton:SwfButtonSimple
	{
		
				public BattleButtonCenteredTextField TitleCenteredTF;
		public BattleButtonTextField TitleTF;
		public BattleButtonCostTextField CostTF;
		public CurrencyPlaceholder Placeholder;
		}

	public class SkipButton:SwfButtonSimple
	{
		
				public BattleButtonCenteredTextField TF;
		}

	/// <summary>
	/// SkipButtonOld derives from SwfMovieClip rather than SwfButtonSimple and uses the auto-button
	/// centered text field type.
	/// </summary>
	[SwfAsset("Flash/APRewards.swf")]
	public class SkipButtonOld:SwfMovieClip
	{
		
				public AutoButtonCenteredTextField TF;
		}

	public class CurrencyPlaceholder:SwfMovieClip
	{
		}

	/// <summary>
	/// ItemModule wraps an ItemModuleAnim, which in turn wraps a notification pip. This gives the
	/// two-level path Module.Notification.
	/// </summary>
	[SwfAsset("Flash/APRewards.swf")]
	public class ItemModuleAnim:SwfMovieClip
	{
		
				public MiniNotificationPip Notification;
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class ItemModule:SwfMovieClip
	{
		
				public ItemModuleAnim Module;
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class MiniNotificationPip:SwfMovieClip
	{
		}

	/// <summary>
	/// RewardItem and RewardItemFirst each have a single Placeholder field of the same type but are
	/// distinct classes.
	/// </summary>
	[SwfAsset("Flash/APRewards.swf")]
	public class RewardItem:SwfMovieClip
	{
		
				public RewardItemPlaceholder Placeholder;
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class RewardItemFirst:SwfMovieClip
	{
		
				public RewardItemPlaceholder Placeholder;
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class RewardItemPlaceholder:SwfMovieClip
	{
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class BlueButtonOffNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class BlueButtonOnNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class GreenButtonOffNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class GreenButtonOnNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class LockedButtonNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APRewards.swf")]
	public class AutoButtonCenteredTextField:SwfTextfield
	{
		}

	public class BattleButtonCenteredTextField:SwfTextfield
	{
		}

	public class BattleButtonCostTextField:SwfTextfield
	{
		}

	public class BattleButtonTextField:SwfTextfield
	{
		}

	public class TouchLayer:SwfMovieClip
	{
	}

}
