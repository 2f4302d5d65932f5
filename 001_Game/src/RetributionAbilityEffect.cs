
/*
 * A chance-rolled effect that records a retribution duration in the report. Combine sums the
 * chance and duration of two retribution effects.
 */
namespace Game
{
    public class RetributionAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS
        public double Duration { get; }
        
        public RetributionAbilityEffect(double chance, double duration)
        {
            Chance = chance;
            Duration = duration;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Null or another type gives 0 for both fields.
            return new RetributionAbilityEffect((Chance + (other as RetributionAbilityEffect)?.Chance).GetValueOrDefault(0), (Duration + (other as RetributionAbilityEffect)?.Duration).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.Retribution);
                // Truncated to whole turns. On a failed roll, this field is left as it was.
                report.ModifiedRetributionDuration = (int)Duration;
            }
        }
    }
}
