/*
 * Theme logo kinds; None is 0, so it is the default.
 */
namespace Game
{
	public enum ThemeLogo
	{
		None,
		System,
		Pirate,
		Blacktron,
		City,
		Creator,
		Ninjago_Movie,
		Ninjago_Spinjitsu_Blk,
		Ninjago_Spinjitsu_Wht,
		Legoland
	}
}
