/*
 * Saves the player's graphics quality choice as an int in the GFX property and maps it onto the
 * options system's GPU override profile. Init must run first, because the other two methods call
 * mGameOptionsSystem. Reading a saved choice re-applies it to the options system. Applying a
 * choice sets the profile, saves it and calls the Android restart.
 */
using Common;
using Ixtarex.Engine;
using lannelia;


namespace Game
{
    public class GraphicSliderSettings
    {
        public enum VisualQuality
        {
            BetterPerformance = -1,
            Optimal = 0,
            BetterVisual = 1,
        }

        const string KEY_NAME = "GFX";
        const string SECTION_NAME = "GFX";

        lannelia.GameOptionsSystem mGameOptionsSystem = null;

        public void Init()
        {
            // A repeated Init keeps the first system reference.
            if (mGameOptionsSystem != null)
            {
                return;
            }

            mGameOptionsSystem = OizysManager.GetSystem<GameOptionsSystem>();
        }

        public VisualQuality GetCurrentGOQualityIndex()
        {
            // -2 means no value was ever saved. That is treated as stored 0, which maps to
            // Optimal.
            int savedIdx = GameApplication.GetPropertyInt(KEY_NAME, SECTION_NAME, -2);

            // With nothing saved, 0 is returned and no override profile is set; a saved value such
            // as -1 is re-applied and returned as BetterPerformance.
            if (savedIdx == -2)
            {
                int idx = 0;
                savedIdx = idx;
            }
            else
            {
                mGameOptionsSystem.SetGPUOverriddenProfile(savedIdx);
            }

            LogUtils.Info($" GraphicSetting GetCurrentGOQualityIndex = {savedIdx}");
            // The stored value is the enum value as saved by ApplyVisualQuality.
            return (VisualQuality)savedIdx;
        }

        public void ApplyVisualQuality(VisualQuality idx)
        {
            switch (idx)
            {
                case VisualQuality.BetterVisual:
                    mGameOptionsSystem.SetGPUOverriddenProfile(1);
                    break;
                case VisualQuality.BetterPerformance:
                    mGameOptionsSystem.SetGPUOverriddenProfile(-1);
                    break;
                // Covers Optimal and any out-of-range value. Example: (VisualQuality)5 selects
                // profile 0, yet 5 is still saved below.
                default:
                    mGameOptionsSystem.SetGPUOverriddenProfile(0);
                    break;
            }

            GameApplication.SetPropertyInt(KEY_NAME, SECTION_NAME, (int)idx);
            // The choice is saved before the restart call is made.
            GameApplication.Instance.GetSystem<MenuManager>().RestartAppAndroid();
        }
    }
}
