/*
 * A chance-rolled effect that grants stealth for some turns, without the level-based resistance
 * check. Combine sums the chance and duration of two stealth effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class StealthAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS (multipled by 1000 to get TURN METER VALUE)
        public double Duration { get; }
        
        public StealthAbilityEffect(double chance, double duration)
        {
            Chance = chance;
            Duration = duration;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // A null or non-stealth other yields 0 chance and 0 duration.
            return new StealthAbilityEffect((Chance + (other as StealthAbilityEffect)?.Chance).GetValueOrDefault(0), (Duration + (other as StealthAbilityEffect)?.Duration).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.Stealth);
                // Truncated to whole turns, e.g. 2.9 becomes 2.
                report.StealthDuration = (int)Duration;
            }
        }
    }
}
