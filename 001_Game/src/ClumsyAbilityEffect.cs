/*
 * Ability effect that, when its chance roll in AbilityProcessor.TryApplyEffect succeeds, adds
 * Clumsy and a whole-number duration to the report. CalculateHitState later turns an attacker's
 * Clumsy into a guaranteed miss and removes it. Combining two of these sums chance and duration.
 */
using Ixtarex.Engine;

namespace Game
{
	public class ClumsyAbilityEffect : AbilityEffect
	{
		public double Chance { get; }
		public double Duration { get; }

		public ClumsyAbilityEffect(double chance, double duration)
		{
			Chance = chance;
			Duration = duration;
		}

		public override AbilityEffect Combine(AbilityEffect other)
		{
			// Combining with a different effect type gives null sums, which become a chance and
			// duration of zero.
			double? chance = Chance + (other as ClumsyAbilityEffect)?.Chance;
			double? duration = Duration + (other as ClumsyAbilityEffect)?.Duration;
			return new ClumsyAbilityEffect(chance ?? 0.0, duration ?? 0.0);
		}

		public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
		{
			if (AbilityProcessor.TryApplyEffect(Chance))
			{
				report.Modifiers.Add(AbilityEffectModifier.Clumsy);
				// The cast truncates the duration, so 1.5 becomes 1.
				report.ClumsyDuration = (int)Duration;
			}
		}
	}
}
