
/*
 * A chance-rolled effect that only adds the Deathproof modifier to the report, with no magnitude.
 * Combine sums the chances of two such effects.
 */
namespace Game
{
    public class DeathproofAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        public DeathproofAbilityEffect(double chance)
        {
            Chance = chance;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // A null or different other gives a chance of 0.
            return new DeathproofAbilityEffect((Chance + (other as DeathproofAbilityEffect)?.Chance).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
                report.Modifiers.Add(AbilityEffectModifier.Deathproof);
        }
    }
}
