using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Components.Set.SetBuildMode
{
    [Component("UI/Controller/SetBuildModeVariables", false)]
    internal class SetBuildModeVariables : Component
    {
        /// <summary>
        /// Null when no application or no active component of this type exists, so callers must
        /// check.
        /// </summary>
        public static SetBuildModeVariables Instance => GameApplication.Instance?.World.GetActiveComponent<SetBuildModeVariables>();

        public int MinimumMoveDistance { get; set; }

        public List<float> PositiveSpeeds { get; set; } = new List<float>();

        public List<float> NegativeSpeeds { get; set; } = new List<float>();

        public float DefaultSpeed { get; set; }

        /// <summary>
        /// Tuning values for build mode, read from component data.
        /// </summary>
        public int ScreenSubDivisions { get; set; }
    }
}
