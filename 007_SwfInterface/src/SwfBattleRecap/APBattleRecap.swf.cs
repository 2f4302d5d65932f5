/*
 * Declares battle recap parts: backer nine-slices for ranks, tiers and nameplates, text field
 * types for titles, ranks, players and notifications, and plain clips. The only composite type is
 * VictoryDefeatTitle, which pairs a VFX container clip with a title text field. Only the
 * nine-slices, ButtonTextField and NotificationTextField carry the asset attribute.
 */
using UserInterface;

namespace SwfInterface.SwfBattleRecap
{
	[SwfAsset("Flash/APBattleRecap.swf")]
	public class GenericGreenButtonPressedNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class GenericRankBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class GoldBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class MinifigBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class PlatinumBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class PvpNameplateBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class SilverBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class SubtitleBackerNineSlice:SwfNineSlice
	{
	}

	/// <summary>
	/// StarRanks is an empty clip with no star fields, unlike the seven-field star strips declared
	/// elsewhere in these files.
	/// </summary>
	public class StarRanks:SwfMovieClip
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class ButtonTextField:SwfTextfield
	{
		}

	public class CompletionSubtitleTextField:SwfTextfield
	{
		}

	public class FailConditionTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class NotificationTextField:SwfTextfield
	{
		}

	public class PlayerNameTextField:SwfTextfield
	{
		}

	public class RankNumTextField:SwfTextfield
	{

		}

	public class RankTextField:SwfTextfield
	{
		}

	public class TierTitleTextField:SwfTextfield
	{
		}

	public class TitleSuccessTextField:SwfTextfield
	{
		}

	public class UpgradeMinifigsTextField:SwfTextfield
	{
		}

	public class TouchLayer:SwfMovieClip
	{
		}

	/// <summary>
	/// TitleTF reuses the TitleSuccessTextField type declared above, and VFX is an empty
	/// SwfMovieClip subclass.
	/// </summary>
	public class VictoryDefeatTitle:SwfMovieClip
	{
		
				public VFXContainer VFX;
		public TitleSuccessTextField TitleTF;
		}

	public class VFXContainer:SwfMovieClip
	{
		}
}
