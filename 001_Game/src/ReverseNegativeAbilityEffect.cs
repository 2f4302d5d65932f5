/*
 * Ability effect that adds the ReverseNegative modifier when its roll in
 * AbilityProcessor.TryApplyEffect succeeds; the sandbox or cheat flags force that roll to succeed.
 * Combining sums the chances, and a different effect type gives zero.
 */
using Ixtarex.Engine;

namespace Game
{
	public class ReverseNegativeAbilityEffect : AbilityEffect
	{
		public double Chance { get; }

		public ReverseNegativeAbilityEffect(double chance)
		{
			Chance = chance;
		}

		public override AbilityEffect Combine(AbilityEffect other)
		{
			double? chance = Chance + (other as ReverseNegativeAbilityEffect)?.Chance;

			return new ReverseNegativeAbilityEffect(chance ?? 0.0);
		}

		public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
		{
			if (AbilityProcessor.TryApplyEffect(Chance))
				report.Modifiers.Add(AbilityEffectModifier.ReverseNegative);
		}
	}
}
