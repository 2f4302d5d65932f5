/*
 * Town square object kinds; None is 0, so it is the default.
 */
namespace Game
{
	public enum TownSquareObjectType
	{
        None,
        Campaigns,
        Sets,
        Shop,
        Challenges,
        Guilds,
        PvP,
        Events
	}
}
