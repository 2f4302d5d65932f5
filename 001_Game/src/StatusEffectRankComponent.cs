/*
 * Links a status effect to its previous rank and stores its rank number, which defaults to zero.
 */
namespace Game
{
	public class StatusEffectRankComponent : GameComponent
	{
		public StatusEffectComponent PreviousRank { get; set; } = null;
		public int Rank { get; set; } = 0;
	}
}
