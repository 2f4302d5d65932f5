/*
 * Component under a StatSettings path holding dodge coefficients: level-delta multiplier defaults
 * to 1, mode modifier to 0.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("StatSettings/DodgeSettingsComponent")]
    public class DodgeSettingsComponent : GameComponent
    {
        public double LevelDeltaMultiplier { get; set; } = 1;

        public double ModeModifier { get; set; } = 0;
    }
}
