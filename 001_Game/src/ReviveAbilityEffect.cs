
/*
 * Records a revive with the percentage of max health to restore. There is no chance roll:
 * CalculateReport always adds the modifier, and Combine sums the percentages.
 */
namespace Game
{
    public class ReviveAbilityEffect : AbilityEffect
    {
        // REVIVE #%  Percentage of max health that will be restored
        public double LifePercent { get; }
        
        public ReviveAbilityEffect(double lifePercent)
        {
            LifePercent = lifePercent;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Null or a non-revive other gives 0 percent.
            return new ReviveAbilityEffect((LifePercent + (other as ReviveAbilityEffect)?.LifePercent).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            report.Modifiers.Add(AbilityEffectModifier.Revive);
            report.ReviveLifePercent = LifePercent;
        }
    }
}
