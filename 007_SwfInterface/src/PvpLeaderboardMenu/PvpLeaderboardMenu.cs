/*
 * Binds the PvpLeaderboardMenu.swf asset: a menu view holding a jump button, a scrollable
 * leaderboard list and its nine-slice backer, plus the clip types that make up a leaderboard row.
 * Each row, LeaderboardItemMovieClip, holds text for power, guild, name and rank, several icon
 * clips, and six MinifigSetItemMovieClip slots. Each slot in turn nests a level clip, a star
 * strip, a gear rank and three placeholders. The classes declare only fields; GearRanks, StarStrip
 * and several placeholder and text field names repeat names from other namespaces but are separate
 * types.
 */
using UserInterface;

namespace SwfInterface.PvpLeaderboardMenu
{
    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class SwfPvpLeaderboardMenuView : MenuView
    {

        public JumpButton JumpBtn;
        public PvpLeaderboardList LeaderboardList;
        public ListBackerNineSlice LeaderboardBacker;
    }

    public class JumpButton : SwfButtonSimple
    {
    }

    /// <summary>
    /// Pairs a GuildIcon with a BrickBackerIcon held as DecalBacker.
    /// </summary>
    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class GuildIconMovieClip : SwfMovieClip
    {

        public GuildIcon Icon;
        public BrickBackerIcon DecalBacker;
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class LevelMovieClip : SwfMovieClip
    {

        public LevelMinifigTextField MinifigLevelTF;
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class GearRanks : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class HighlightBacker : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class BadgeIconMovieClip : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class BrickBackerIcon : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class GuildIcon : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class PlayerAvatarIcon : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class RankBacker : SwfMovieClip
    {
    }

    /// <summary>
    /// Fieldless here, unlike the seven-star StarStrip of the MinifigDetailsMenu namespace.
    /// </summary>
    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class StarStrip : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class MinifigSetItemMovieClip : SwfMovieClip
    {

        public LevelMovieClip Level;
        public StarStrip StarStrip;
        public GearRanks GearRank;
        public SetTalismanPlaceholder TalismanPlaceholder;
        public MinifigPlaceholder Avatar;
        public SetItemPlaceholder SetPlaceholder;
    }

    /// <summary>
    /// Five minifig slots numbered Minifig0 to Minifig4 plus SetItem, all of the same
    /// MinifigSetItemMovieClip type, so a zero-based index 0 to 4 maps by name to MinifigN and
    /// SetItem is addressed on its own.
    /// </summary>
    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class LeaderboardItemMovieClip : SwfMovieClip
    {

        public PowerTextField PowerTF;
        public GuildNameTextField GuildNameTF;
        public PlayerNameTextField NameTF;
        public RankTextField RankTF;
        public BadgeIconMovieClip BadgeIcon;
        public GuildIconMovieClip GuildIcon;
        public PlayerAvatarIcon Avatar;
        public MinifigSetItemMovieClip Minifig0;
        public MinifigSetItemMovieClip Minifig1;
        public MinifigSetItemMovieClip Minifig2;
        public MinifigSetItemMovieClip Minifig3;
        public MinifigSetItemMovieClip Minifig4;
        public MinifigSetItemMovieClip SetItem;
        public RankBacker RankBacker;
        public HighlightBacker Highlight;
    }

    /// <summary>
    /// Scrollable list type held by the menu view as LeaderboardList.
    /// </summary>
    public class PvpLeaderboardList : SwfScrollableList
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class MinifigPlaceholder : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class SetItemPlaceholder : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class SetTalismanPlaceholder : SwfMovieClip
    {
    }

    public class ListBackerNineSlice : SwfNineSlice
    {
    }

    /// <summary>
    /// The text field types from here down add no members and serve only as distinct field types,
    /// such as NameTF and RankTF in each row.
    /// </summary>
    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class GuildNameTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class LevelMinifigTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class PlayerNameTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class PowerTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpLeaderboardMenu.swf")]
    public class RankTextField : SwfTextfield
    {
    }

}
