/*
 * Ability effect that goes through the resistible status roll instead of a plain chance roll. The
 * target's Grit, the user's Skill and the level gap can lower its chance. The result adds
 * ReversePositive, marks the report as resisted, or leaves the report unchanged.
 */
using Ixtarex.Engine;

namespace Game
{
	public class ReversePositiveAbilityEffect : AbilityEffect
	{
		public double Chance { get; }

		public ReversePositiveAbilityEffect(double chance)
		{
			Chance = chance;
		}

		public override AbilityEffect Combine(AbilityEffect other)
		{
			// Combining with a different effect type gives a chance of zero.
			double? chance = Chance + (other as ReversePositiveAbilityEffect)?.Chance;

			return new ReversePositiveAbilityEffect(chance ?? 0.0);
		}

		public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
		{
			MinifigAttributes assailantAttributes = userController.Attributes;
			MinifigGrowth assailantGrowth = userController.Growth;
			MinifigAttributes defenderAttributes = targetController.Attributes;
			MinifigGrowth defenderGrowth = targetController.Growth;
			// The level delta is target minus user, so a higher-level target resists more. For
			// example, a delta of 2 takes 15 × 2 / 1000 × 100 = 3 points off the chance.
			StatusApplyType applied = AbilityProcessor.TryApplyNegativeEffect(defenderGrowth.Level - assailantGrowth.Level,
				userController, targetController, Chance);

			// A Failed result leaves the report untouched.
			if (applied == StatusApplyType.Applied)
			{
				report.Modifiers.Add(AbilityEffectModifier.ReversePositive);
			}
			else if (applied == StatusApplyType.Resisted)
			{
				report.ResistedEffect = true;
			}
		}
	}
}
