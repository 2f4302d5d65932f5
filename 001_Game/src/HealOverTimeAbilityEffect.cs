/*
 * A positive effect that records heal-over-time duration and total healing in the report after a
 * plain chance roll with no resistance check. Combine sums the chance, duration and healing of two
 * such effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class HealOverTimeAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS
        public double Duration { get; }
        
        /// <summary>
        /// Value = total healing raw over the duration
        /// </summary>
        public double Value { get; }
        
        public HealOverTimeAbilityEffect(double chance, double duration, double value)
        {
            Chance = chance;
            Duration = duration;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // A null or mismatched other makes each sum 0.
            return new HealOverTimeAbilityEffect((Chance + ((other as HealOverTimeAbilityEffect)?.Chance)).GetValueOrDefault(), (Duration + (other as HealOverTimeAbilityEffect)?.Duration).GetValueOrDefault(0), (Value + (other as HealOverTimeAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.HealOverTime);
                // Duration is truncated to whole turns (3.6 becomes 3), while the healing total
                // stays a double.
                report.HealOverTimeDuration = (int)Duration;
                report.HealOverTimeAmount = Value;
            }
        }
    }
}
