/*
 * Ability effect that adds Dodgy when its chance roll succeeds. CalculateHitState consumes Dodgy
 * to make the next attack on the holder a dodge. Combining sums the chances, and a different
 * effect type gives zero.
 */
using Ixtarex.Engine;

namespace Game
{
	public class DodgyAbilityEffect : AbilityEffect
	{
		public double Chance { get; }

		public DodgyAbilityEffect(double chance)
		{
			Chance = chance;
		}

		public override AbilityEffect Combine(AbilityEffect other)
		{
			double? chance = Chance + (other as DodgyAbilityEffect)?.Chance;

			return new DodgyAbilityEffect(chance ?? 0.0);
		}

		public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
		{
			if (AbilityProcessor.TryApplyEffect(Chance))
				report.Modifiers.Add(AbilityEffectModifier.Dodgy);
		}
	}
}
