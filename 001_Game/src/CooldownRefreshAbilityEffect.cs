/*
 * A chance-rolled effect that records how many active-ability cooldown turns to refresh. Combine
 * sums the chance and amount of two such effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class CooldownRefreshAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // Value = Number of Active Ability turns back in cooldown
        public double Value { get; }
        
        public CooldownRefreshAbilityEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // For a double, the parameterless GetValueOrDefault also yields 0, so a null or
            // differently typed other gives zero chance, as in the other effects.
            return new CooldownRefreshAbilityEffect((Chance + ((other as CooldownRefreshAbilityEffect)?.Chance)).GetValueOrDefault(), (Value + (other as CooldownRefreshAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.CooldownRefresh);
                // Truncated to whole turns: 2.5 becomes 2.
                report.CooldownRefreshAmount = (int)Value;
            }
        }
    }
}
