/*
 * Builds a minifig's runtime abilities from the scene objects under "Scene
 * Components/Abilities/<minifigId>". Each child object that carries both a general settings
 * component and an implementation settings component becomes one Ability. The child's effect
 * descriptions are sorted and grouped by rank, and each group yields one effect set tied to a
 * required minifig level. UI text and icon come from CreateUIInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public static class AbilityFactory
	{
		public static Ability[]? Create(string minifigId)
		{
			// The search fails when no abilities object exists for this minifig id, and the method
			// then returns null. An existing object whose children produce nothing gives an empty
			// array instead.
			var abilitiesObject = GameApplication.Instance.World.Root.FindObject("Scene Components/Abilities/" + minifigId);
			if (abilitiesObject != null)
			{
				var abilities = new List<Ability>();
				foreach (GameObject ability in abilitiesObject.Children)
				{
					var generalAbilitySettings = ability.GetComponent<GeneralAbilitySettings>();
					var implementationSettings = ability.GetComponent<AbilityImplementationSettings>();
					// Children missing either settings component are skipped without notice.
					if (generalAbilitySettings != null && implementationSettings != null)
					{
						List<AbilityEffectsInfo> effects = new();
						// OrderBy followed by GroupBy keeps the groups in ascending rank order,
						// because GroupBy yields groups in the order their keys first appear. For
						// example, ranks 2, 1, 2 become the group [1] and then the group [2, 2].
						var orderedAbilityEffects = generalAbilitySettings.AbilityEffectDescriptions.OrderBy(ae => ae.Rank);
						var groups = orderedAbilityEffects.GroupBy(ae => ae.Rank);
						foreach (var g in groups)
						{
							// Descriptions whose CreateAbilityEffect returns null are dropped, so
							// a group can produce an empty effect array and still add an entry.
							var gen = g.Select(ae => ae.CreateAbilityEffect()).Where(r => r != null);
							AbilityEffect[] thisEffects = gen.ToArray();

							// The required level comes only from the first description in the rank
							// group; the other descriptions in that rank do not affect it.
							effects.Add(new AbilityEffectsInfo(thisEffects, g.First().RequiredMinifigLevel));
						}

						// A child with no effect descriptions at all produces no ability.
						if (effects.Any())
						{
							abilities.Add(new Ability(effects.ToArray(), generalAbilitySettings.Cooldown, generalAbilitySettings.ImpactType, generalAbilitySettings.AttackRange, generalAbilitySettings.TargetType,
								generalAbilitySettings.DamageType, generalAbilitySettings.IsUltimate, generalAbilitySettings.UltimateCharge,
								implementationSettings.AnimationName, implementationSettings.ActionTemplate, CreateUIInfo(minifigId, ability.Name)));
						}
					}
				}

				return abilities.ToArray();
			}
			return null;
		}

		/// <summary>
		/// The UI text and icon come from the database entry of the minifig's ability of that name;
		/// without one the ability name stands for both.
		/// </summary>
		static Ability.UIInfo CreateUIInfo(string minifigId, string abilityId)
		{
			MinifigAbilityItem item = null;
			GameDatabase.Instance?.TryGetMinifigItem(minifigId)?.Abilities.TryGetValue(abilityId, out item);
			// The description text comes from the first rank entry only, and it is empty when
			// there is no database item or no rank.
			return new Ability.UIInfo(item?.NameLoc ?? abilityId, item?.Ranks.FirstOrDefault()?.DescriptionLoc ?? string.Empty, item?.StoreImage ?? abilityId);
		}
	}
}
