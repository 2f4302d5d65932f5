using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
    // Component representing an enemy profile. Handles setting
    // up the initial conditions of the minifig
    [Component("Action Phase/EnemyProfileComponent")]
    class MinifigProfileComponent : GameComponent
    {
        // The profile type this component defines
        public MinifigProfileType ProfileType { get; set; }

        // The AI difficulty rating for this profile
        public MinifigAICapability Difficulty { get; set; } = MinifigAICapability.NoUltimate;

        // A starting value for the minifigs turn meter
        public float TurnMeterStartingPercentage { get; set; } = 0;

        // Stat modifications to be applied to the minifig we are setting up with this profile
        public List<ProfileStatModification> StatModifications { get; set; } = new List<ProfileStatModification>();

        /// <summary>
        /// Applies the starting turn meter, then every stat modifier in list order, then marks the
        /// effects manager dirty once so the stats are recomputed a single time. The AI difficulty
        /// is set last.
        /// </summary>
        public void SetProfile(MinifigAPController controller)
        {
            // Set the initial percentage for the turn meter
            controller.AddChargePercentage(TurnMeterStartingPercentage);

            // Apply stat modifications to the minifig
            foreach(ProfileStatModification statModification in StatModifications)
            {
                controller.EffectsManager.AttributeModifiers.AddStatModifier(statModification.Attribute, statModification.Modifier);
            }

            // Called even with an empty modifier list.
            controller.EffectsManager.MarkDirty();

            //Set the AI Task 
            controller.EnemyAIDifficulty = Difficulty;
        }
    }

    // Helper class for data on stat modifications
    public class ProfileStatModification
    {
        // The attribute to modify
        public MinifigAttributeId Attribute { get; set; } = MinifigAttributeId.NONE;

        // The modifier to apply
        public float Modifier { get; set; } = 1;
    }
}
