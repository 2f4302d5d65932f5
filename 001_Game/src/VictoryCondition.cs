/*
 * Win conditions; DefeatAllEnemies is 0, so it is the default.
 */
namespace Game
{
	public enum VictoryCondition
	{
		DefeatAllEnemies,
		ProtectYourAllies
	};
}
