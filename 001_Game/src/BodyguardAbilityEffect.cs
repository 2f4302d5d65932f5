/*
 * Ability effect that adds the Bodyguard modifier to a report, along with its duration and value
 * truncated to whole numbers. Combining two of these sums their duration and value.
 */
using Ixtarex.Engine;

namespace Game
{
    public class BodyguardAbilityEffect : AbilityEffect
    {
        public double Duration { get; }
        public double Value { get; }

        public BodyguardAbilityEffect(double duration, double value)
        {
            Duration = duration;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // When the other effect is not a BodyguardAbilityEffect, both sums are null and the
            // combined effect is all zeros; this effect's own values are not kept.
            double? duration = Duration + (other as BodyguardAbilityEffect)?.Duration;
            double? value = Value + (other as BodyguardAbilityEffect)?.Value;
            return new BodyguardAbilityEffect(duration ?? 0.0, value ?? 0.0);
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            report.Modifiers.Add(AbilityEffectModifier.Bodyguard);
            // The int cast truncates toward zero, so a duration of 2.9 becomes 2.
            report.BodyguardDuration = (int)Duration;
            report.BodyguardValue = (int)Value;
        }
    }
}
