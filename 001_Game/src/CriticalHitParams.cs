/*
 * Tunable critical-hit coefficients: the two multipliers and the divisor default to 1, the mode
 * modifier to 0.
 */
namespace Game
{
    public class CriticalHitParams
    {
        public float CriticalChanceDivisor { get; set; } = 1f;

        public float LevelDeltaMultiplier { get; set; } = 1f;

        public float SkillLevelDeltaMutliplier { get; set; } = 1f;

        public float ModeModifier { get; set; } = 0f;
    }
}
