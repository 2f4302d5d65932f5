/*
 * A chance-based negative status that dazes the target for some turns. CalculateReport computes
 * the level gap, lets AbilityProcessor decide between applying and resisting, and records the
 * matching outcome in the report. Combine sums the chance and duration of two daze effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class DazeAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS (multipled by 1000 to get TURN METER VALUE)
        public double Duration { get; }
        
        public DazeAbilityEffect(double chance, double duration)
        {
            Chance = chance;
            Duration = duration;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // A null or non-daze other yields 0 chance and 0 duration.
            return new DazeAbilityEffect((Chance + (other as DazeAbilityEffect)?.Chance).GetValueOrDefault(0), (Duration + (other as DazeAbilityEffect)?.Duration).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // Level gap for the resist roll: target level 15 against user level 15 gives 0.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.Daze);
                // Truncated to whole turns, e.g. 1.5 becomes 1.
                report.DazeDuration = (int)Duration;
            }
            
            // Resisted only sets the flag; no modifier is added.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
