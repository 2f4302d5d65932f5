/*
 * Declares one check that answers whether a given ability is available.
 */
namespace Game
{
    public interface IAbilityAvailabilityVerificator
    {
        bool IsAbilityAvailable(AbilityComponent abilityInfo);
    }
}
