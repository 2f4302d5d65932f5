/*
 * Team sides; Player is 0, so an unset TeamId reads as Player.
 */
namespace Game
{
	public enum TeamId
	{
		Player,
		Ally,
		Enemy
	};
}
