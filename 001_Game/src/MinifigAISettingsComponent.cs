using System;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Denotes the lowest likelihood of AI to attack you.
    /// </summary>
	[ComponentAttribute("Minifig/AI/MinifigAISettingsComponent", false)]
    public class MinifigAISettingsComponent : GameComponent
    {
        private const float kMinAITargetWeight = 0f;

        private float mAITargetWeight = 100f;

        /// <summary>
        /// Gets or sets the weight that determines the chances of the AI selecting this character as an attack target. Should be positive.
        /// </summary>
        /// <value>The aitarget weight.</value>
        public float AITargetWeight
        {
            get
            {
                return mAITargetWeight;
            }
            set
            {
                // Negative weights are clamped to zero, e.g. setting -5 stores 0.
                mAITargetWeight = Math.Max(value, kMinAITargetWeight);
            }
        }
    }
}
