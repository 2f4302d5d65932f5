/*
 * After start, finds this object's LOD preset components by name and overwrites the first settings
 * entry of each found preset. The new max distance is taken from DeviceOptionsManager, so it
 * reflects the profile values read in that manager's activation. Presets that are missing or have
 * no settings are left untouched.
 */
using System.Linq;
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component("Config/Game Option/LODPresetOptionsApplier", false)]
    public class LODPresetOptionsApplier : GameComponent
    {
        public override void OnPostStart()
        {
            var components = GetComponents<LODPresetComponent>().ToArray();

            // With duplicate names the first match wins; a missing preset gives null and its block
            // below is skipped.
            var minifigPreset = components.FirstOrDefault(p => p.Name == kMinifigsPresetName);
            var setsPreset = components.FirstOrDefault(p => p.Name == kSetsPresetName);
            var environmentPreset = components.FirstOrDefault(p => p.Name == kEnvironmentPresetName);

            var deviceOptionsManager = DeviceOptionsManager.GetInstance();

            if (minifigPreset != null)
            {
                // Only the first settings entry is changed; any later entries keep their authored
                // distances.
                var presetSettings = minifigPreset.PresetSettings.FirstOrDefault();
                if (presetSettings != null)
                {
                    presetSettings.MaxDistance = deviceOptionsManager.MinifigsLOD0MaxDistance;
                }
            }

            if (setsPreset != null)
            {
                var presetSettings = setsPreset.PresetSettings.FirstOrDefault();
                if (presetSettings != null)
                {
                    presetSettings.MaxDistance = deviceOptionsManager.SetsLOD0MaxDistance;
                }
            }

            if (environmentPreset != null)
            {
                var presetSettings = environmentPreset.PresetSettings.FirstOrDefault();
                if (presetSettings != null)
                {
                    presetSettings.MaxDistance = deviceOptionsManager.EnvironmentLOD0MaxDistance;
                }
            }
        }


        const string kMinifigsPresetName = "LODPreset_Minifigs";
        const string kSetsPresetName = "LODPreset_Sets";
        const string kEnvironmentPresetName = "LODPreset_Environment";
    }
}
