/*
 * Chainable LINQ filters that narrow a set of abilities for AI selection. Each one returns a lazy
 * Where query, so nothing is enumerated until the caller consumes the result.
 * DifficultyRestriction combines the cooldown filter and the ultimate filter according to the
 * difficulty level.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.AI.Extensions
{
    public static class IEnumerableExtensions 
	{
        public static IEnumerable<AbilityComponent> DiscardUnavailable(this IEnumerable<AbilityComponent> abilities)
            => abilities.Where(a => a.IsAvailable);

        public static IEnumerable<AbilityComponent> DiscardPassives(this IEnumerable<AbilityComponent> abilities)
            => abilities.Where(a => a.UISettings.Type != AbilityType.Passive);

        public static IEnumerable<AbilityComponent> WithAbilityTag(this IEnumerable<AbilityComponent> abilities, AbilityTags tag)
            => abilities.Where(a => a.HasTag(tag));

        /// <summary>
        /// Abilities with a max cooldown of 0 or 1 count as basic and pass. A cooldown of 2 or more
        /// is dropped.
        /// </summary>
        public static IEnumerable<AbilityComponent> BasicAbilities(this IEnumerable<AbilityComponent> abilities)
            => abilities.Where(a => a.MaxCooldown <= 1);

        public static IEnumerable<AbilityComponent> BasicAndSpecialAbilities(this IEnumerable<AbilityComponent> abilities)
            => abilities.Where(a => !a.IsUltimate);

        /// <summary>
        /// Low keeps only basic abilities and Medium drops ultimates. High, and any value not
        /// listed, returns the input unchanged.
        /// </summary>
        public static IEnumerable<AbilityComponent> DifficultyRestriction(this IEnumerable<AbilityComponent> abilities, AIDifficulty difficulty) 
		{
			switch (difficulty) 
			{
			case AIDifficulty.Low:
                return abilities.BasicAbilities();

            case AIDifficulty.Medium:
                return abilities.BasicAndSpecialAbilities();

            case AIDifficulty.High:
                return abilities;

            default:
                return abilities;
            }
        }
    }
}
