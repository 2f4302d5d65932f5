/*
 * Ability effect that adds Prepared when its chance roll succeeds. CalculateHitState consumes
 * Prepared to turn the holder's next non-dodged hit into a critical. Combining sums the chances,
 * and a different effect type gives zero.
 */
using Ixtarex.Engine;

namespace Game
{
	public class PreparedAbilityEffect : AbilityEffect
	{
		public double Chance { get; }

		public PreparedAbilityEffect(double chance)
		{
			Chance = chance;
		}

		public override AbilityEffect Combine(AbilityEffect other)
		{
			double? chance = Chance + (other as PreparedAbilityEffect)?.Chance;

			return new PreparedAbilityEffect(chance ?? 0.0);
		}

		public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
		{
			if (AbilityProcessor.TryApplyEffect(Chance))
				report.Modifiers.Add(AbilityEffectModifier.Prepared);
		}
	}
}
