
/*
 * On a successful chance roll, marks the report for a cleanse and stores how many effects to
 * remove. Combine adds the chance and count of two cleanse effects.
 */
namespace Game
{
    public class CleanseAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // Number of effects to remove
        public double Value { get; }
        
        public CleanseAbilityEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Anything that is not a CleanseAbilityEffect, including null, gives 0 for both.
            return new CleanseAbilityEffect((Chance + (other as CleanseAbilityEffect)?.Chance).GetValueOrDefault(0), (Value + (other as CleanseAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.Cleanse);
                // The count is truncated, e.g. 1.9 becomes 1, and unlike the damage percentages
                // there is no fallback when it is 0.
                report.CleanseAmount = (int)Value;
            }
        }
    }
}
