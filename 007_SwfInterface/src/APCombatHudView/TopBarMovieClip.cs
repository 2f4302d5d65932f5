/*
 * Movie clip exposing five public child fields: title text, two corner tiles, a title backer and
 * bounds.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class TopBarMovieClip : SwfMovieClip
	{
		public StageTitleTextField StageTitleTF;
		public EnemyCornerMovieClip EnemySetTile;
		public PlayerCornerMovieClip PlayerSetTile;
		public TransparentBackerNineSlice TitleBacker;
		public BoundsBottomBarMovieClip Bounds;
	}
}
