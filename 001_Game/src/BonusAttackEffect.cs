
/*
 * Grants a bonus attack on a successful chance roll and records its damage percentage in the
 * report. Combine sums the chance and value of two bonus-attack effects.
 */
namespace Game
{
    public class BonusAttackEffect : AbilityEffect
    {
        public double Chance { get; }
        public double Value { get; }
        
        public BonusAttackEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // A null or non-matching other gives 0 for both sums, not this effect's own values.
            return new BonusAttackEffect((Chance + (other as BonusAttackEffect)?.Chance).GetValueOrDefault(0), (Value + (other as BonusAttackEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.BonusAttack);
                // A value that truncates to 0 or below, such as 0.4, is reported as 100 percent.
                report.BonusDamagePercentage = (int)Value > 0 ? (int)Value : 100;
            }
        }
    }
}
