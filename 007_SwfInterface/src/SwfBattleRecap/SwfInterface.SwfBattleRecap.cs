/*
 * Declares the battle recap popup. Its root holds a minifig panel, a touch layer, a victory or
 * defeat title, a completion block, a fail-condition text and a PvP ranks animation. Both
 * completion and PvP data are split into old and new children. CompletionContainer has OldRank and
 * NewRank. PvpRanksAnim has old and new rank numbers, tier icons and rank backers, plus nameplates
 * for the player and the opponent.
 */
using UserInterface;

namespace SwfInterface.SwfBattleRecap
{
	[SwfAsset("Flash/APBattleRecap.swf")] 
	public class BattleRecapPopupView : PopupView
	{
		public MinifigPanelAnim MinifigPanel;
		public TouchLayer TouchLayer;
		public VictoryDefeatTitle VictoryDefeatTitle;
		public CompletionContainer Completion;
		public FailConditionTextField FailConditionTF;
		public PvpRanksAnim PvpAnim;
	}

	/// <summary>
	/// MinifigsButton carries its own asset path, and no field in this file refers to it. It
	/// combines a Notification clip with a TF label.
	/// </summary>
	[SwfAsset("Flash/APBattleRecap.swf")] 
	public class MinifigsButton : SwfButtonSimple
	{
		public Notification Notification;
		public ButtonTextField TF;
	}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class CompletionBacker : SwfMovieClip
	{
	}

	public class CompletionContainer : SwfMovieClip
	{
		/// <summary>
		/// VFX and BackVFX share one container type, so only the field name tells them apart.
		/// </summary>
		public VFXContainer VFX;
		public StarRanks NewRank;
		public StarRanks OldRank;
		public CompletionSubtitleTextField TF;
		public VFXContainer BackVFX;
	}

	public class MinifigPanel : SwfMovieClip
	{
		public UpgradeMinifigsTextField TF;
	}

	public class MinifigPanelAnim : SwfMovieClip
	{
		public MinifigPanel Panel;
	}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class Notification : SwfNotificationClip
	{
		public NotificationTextField TF;
	}

	public class PlayerAvatarIcon : SwfMovieClip
	{
	}

	/// <summary>
	/// PvpNameplate is used for both the player and the opponent, so the two nameplates have the
	/// same name field and avatar.
	/// </summary>
	public class PvpNameplate : SwfMovieClip
	{
		public PlayerNameTextField TF;
		public PlayerAvatarIcon Avatar;
	}

	public class PvpRankBacker : SwfMovieClip
	{
		public TierTitleTextField TierTitleTF;
		public RankTextField RankTF;
	}

	/// <summary>
	/// Each old and new pair uses the same type, so any child field added to RankNumAnim,
	/// PvpTierIconAnim or PvpRankBacker appears on both sides.
	/// </summary>
	public class PvpRanksAnim : SwfMovieClip
	{
		public RankNumAnim RankNumNew;
		public RankNumAnim RankNumOld;
		public PvpTierIconAnim TierIconOld;
		public PvpTierIconAnim TierIconNew;
		public PvpRankBacker RankBackerNew;
		public PvpRankBacker RankBackerOld;
		public PvpNameplate NameplatePlayer;
		public PvpNameplate NameplateOpponent;
	}

	public class PvpTierIcon : SwfMovieClip
	{
	}

	public class PvpTierIconAnim : SwfMovieClip
	{
		public VFXContainer VFX;
		public PvpTierIcon Icon;
	}

	public class RankNumAnim : SwfMovieClip
	{
		public RankNumTextField TF;
	}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class BronzeBackerNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/APBattleRecap.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

}
