namespace Game
{
	/// <summary>
	/// Marks an object that ActionAnimationManagerComponent calls back on animation actions; the
	/// callbacks are found by name ("OnAnimationEvent" plus the action), so it declares no member.
	/// </summary>
	public interface IMinifigAnimationListener
	{
	}
}
