/*
 * Reads the device's option profile once when activated and turns it into engine settings and
 * read-only properties. OnActivate calls Init before ApplyOptions because ApplyOptions reads every
 * value through mGameOptionsSystem. ApplyOptions picks the screen scale from a target PPI (phone
 * or tablet key) or falls back to a render target scale. It stores quality flags and LOD distances
 * for other components, such as LODPresetOptionsApplier, to read through GetInstance. It also adds
 * shader defines for disabled features, starts ShadowMapDisabler when shadow maps are off, and
 * sets the framerate limit.
 */
using Common;
using Ixtarex.Util;
using Ixtarex.Engine;
using lannelia;
using System.Collections.Generic;

namespace Game
{
    [Component(InstanceClassName = "Config/Game Options/DeviceOptionsManager", GenerateSampleXml = false)]
    public class DeviceOptionsManager : PerformanceOptionApplierComponent
    {
        /// <summary>
        /// Looks the manager up on the game definition, so callers share the one component instance
        /// whose properties ApplyOptions filled.
        /// </summary>
        public static DeviceOptionsManager GetInstance()
        {
            return Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<DeviceOptionsManager>();
        }

        public bool HighQualityGhostEffect { get; private set; }
        public bool ShadowBlobsEnabled { get; private set; }

        public bool DropObjectsForLowEnd { get; private set; }
        public bool DropAnimatoinsForLowEnd { get; private set; }
        public bool DropParticlesForLowEnd { get; private set; }

        /// <summary>
        /// These LOD0 distances are copied by LODPresetOptionsApplier into the first settings entry
        /// of the matching LOD presets.
        /// </summary>
        public float MinifigsLOD0MaxDistance { get; private set; }
        public float SetsLOD0MaxDistance { get; private set; }
        public float EnvironmentLOD0MaxDistance { get; private set; }

        public bool EnableDOF { get; private set; }
        public bool EnableFXAA { get; private set; }

        public int ShadowMapSize { get; private set; }

        public string DLCProfile
        {
            get { return mDLCProfile; }
            // Every assignment is mirrored into UserInterface.UIConfig.DLCProfile, so the UI
            // always holds the same profile key as this manager.
            private set
            {
                mDLCProfile = value;
                UserInterface.UIConfig.DLCProfile = mDLCProfile;
            }
        }

        public override void OnActivate()
        {
            Init();
            ApplyOptions();
        }

        lannelia.GameOptionsSystem mGameOptionsSystem = null;

        void Init()
        {
            // The assert reports a second call, and the guard below keeps the first system
            // reference if execution continues past it.
            LogUtils.Assert(mGameOptionsSystem == null, "An attempt to init device options twice!");

            if (mGameOptionsSystem != null)
            {
                return;
            }

            mGameOptionsSystem = OizysManager.GetSystem<GameOptionsSystem>();
        }
        private string mDLCProfile = null;

        void ApplyOptions()
        {
            // ppi is a float, so the division by DensityDpi below is done in floating point even
            // though the profile value is read as an int.
            float ppi = 0;
            if(!IsTablet()){
                ppi = mGameOptionsSystem.GetProfileValueInt("TargetPPI", 0);
            }
            else {
                ppi = mGameOptionsSystem.GetProfileValueInt("TargetPPITablet", 0);
            }

            // A positive target PPI drives the screen scale; 0, which is also the default when the
            // key is absent, leaves scaling to PostProcessManager.RenderTargetSizeScale (default
            // 1).
            if (ppi > 0)
            {
                // Example: TargetPPI 320 on a 480 dpi screen gives 0.667; on a 240 dpi screen it
                // gives 1.333, which the next line clamps to 1.
                float scale = ppi / PlatformInfo.DensityDpi;
                scale = scale > 1 ? 1 : scale;

                var renderTargetSizeScale = mGameOptionsSystem.GetProfileValueFloat("RenderTargetSizeScale", 1f);
                // overide
                GameApplication.Instance.SetScreenScale(scale);

                LogUtils.Info($"Set TargetPPI {ppi} targetRenderScale {scale}");
            }
            else
            {
                // taking care by old system
                Ixtarex.Engine.PostProcessManager.RenderTargetSizeScale = mGameOptionsSystem.GetProfileValueFloat("RenderTargetSizeScale", 1f);
            }

            // Each flag below defaults to false when the profile lacks the key; the three low-end
            // drop flags are only stored here for other code to read.
            HighQualityGhostEffect = mGameOptionsSystem.GetProfileValueBool("HighQualityGhostEffect", false);

            DropObjectsForLowEnd = mGameOptionsSystem.GetProfileValueBool("DropObjectsForLowEnd", false);
            DropAnimatoinsForLowEnd = mGameOptionsSystem.GetProfileValueBool("DropAnimatoinsForLowEnd", false);
            DropParticlesForLowEnd = mGameOptionsSystem.GetProfileValueBool("DropParticlesForLowEnd", false);

            // Missing LOD0 distances default to 10.
            MinifigsLOD0MaxDistance = mGameOptionsSystem.GetProfileValueFloat("MinifigsLOD0MaxDistance", 10f);
            SetsLOD0MaxDistance = mGameOptionsSystem.GetProfileValueFloat("SetsLOD0MaxDistance", 10f);
            EnvironmentLOD0MaxDistance = mGameOptionsSystem.GetProfileValueFloat("EnvironmentLOD0MaxDistance", 10f);

            EnableDOF = mGameOptionsSystem.GetProfileValueBool("EnableDOF", true);
            // DOF defaults to on, so DISABLE_DOF is added only when the profile explicitly turns
            // it off.
            if (!EnableDOF)
            {
                ColladaFactory.AddShaderDefine("DISABLE_DOF");
            }

            EnableFXAA = mGameOptionsSystem.GetProfileValueBool("EnableFXAA", true);
            var setting = mGameOptionsSystem.GetProfileValueString("AntiAliasingSamples", string.Empty);
            // The samples string is turned into an enum; an empty or unknown string yields
            // AntialiasingSetting.off.
            Ixtarex.Engine.PostProcessManager.RenderTargetAntialiasingSetting = GetAntiAliasingSettingFromSamplesString(setting);

            var profileKey = mGameOptionsSystem.GetProfileValueString("DLCProfile", string.Empty);
            // Assigning through the property rather than the field also updates UIConfig; a
            // missing key gives an empty profile string.
            DLCProfile = profileKey;

            // 低機種対応
            bool isLowEnd = mGameOptionsSystem.GetProfileValueBool("LowEndShaders", false);
            // With LowEndShaders set, the LOW_END define is added alongside any other defines
            // added in this method.
            if(isLowEnd)
            {
                ColladaFactory.AddShaderDefine("LOW_END");
            }

            // disable shadow map 
            if (!mGameOptionsSystem.GetProfileValueBool("ShadowMaps", false))
            {
                // Shadow maps default to off, so a profile without the key gets
                // DISABLE_SHADOW_MAPS and the runtime disabler. ShadowBlobs is read only in this
                // branch, so ShadowBlobsEnabled stays false whenever shadow maps are on.
                ColladaFactory.AddShaderDefine("DISABLE_SHADOW_MAPS");
                // Run creates at most one disabler, so a repeated call does not subscribe a second
                // time.
                ShadowMapDisabler.Run();

                // 影UVアニメーション許可
                if (mGameOptionsSystem.GetProfileValueBool("ShadowBlobs", false))
                {
                    ColladaFactory.AddShaderDefine("SHADOW_BLOB");
                    ShadowBlobsEnabled = true;
                }
            }

            // 平面反射なし
            if (!mGameOptionsSystem.GetProfileValueBool("Reflections", false))
            {
                // Reflections also default to off, so DISABLE_REFLECTIONS is added unless the
                // profile enables them.
                ColladaFactory.AddShaderDefine("DISABLE_REFLECTIONS");
            }

            // GPUスキニング
            if (mGameOptionsSystem.GetProfileValueBool("HardwareSkinning", false))
            {
                // This only ever sets the static flag to true and never clears it.
                MeshComponent.EnableHardwareSkinning = true;
            }

            // ライティング
            if (mGameOptionsSystem.GetProfileValueBool("DisableLightmaps", false))
            {
                ColladaFactory.AddShaderDefine("DISABLE_LIGHTMAP");
            }

            // Frame limit
            if(GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>() != null)
            {
                // Framerate Limit 
                // -1 : no limit
                // other: lock FPS
                float limit = mGameOptionsSystem.GetProfileValueFloat("FramerateLimit", -1f);
                // The limit is applied only when a GameDefinitionComponent exists; the default -1
                // means no limit, per the comment above.
                GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>().FramerateLimit = limit;

                LogUtils.Info($"FramerateLimit {limit}");
            }

            // Shadow Map 解像度
            ShadowMapSize = mGameOptionsSystem.GetProfileValueInt("ShadowMapSize", 2048);

            // Runs after all profile reads and passes the HW_MAP_BUFFER_PERSISTENT name to the
            // base class under the disableDriverFeatures option.
            ApplyPerformanceOption("disableDriverFeatures", (object)"HW_MAP_BUFFER_PERSISTENT");
        }

        AntialiasingSetting GetAntiAliasingSettingFromSamplesString(string samples)
        {
            // The table is rebuilt on each call, and lookups are exact and case-sensitive: "4xr"
            // gives x4_R, while "4X" or "" gives off.
            var dict = new Dictionary<string, AntialiasingSetting>
            {
                { "2x", AntialiasingSetting.x2 },
                { "4x", AntialiasingSetting.x4 },
                { "4xr", AntialiasingSetting.x4_R },
                { "8x", AntialiasingSetting.x8 },
                { "16x", AntialiasingSetting.x16 },

            };

            return dict.ContainsKey(samples) ? dict[samples] : AntialiasingSetting.off;
        }

        private bool IsTablet()
        {
            float screenW = PlatformInfo.ScreenInchWidth;
            float screenH = PlatformInfo.ScreenInchHeight;
            // Diagonal via Pythagoras. Example: 3 x 5.2 inches gives sqrt(36.04) = 6.0, not a
            // tablet; 5 x 7 gives sqrt(74) = 8.6, a tablet.
            float screenD = GameMath.Sqrt(screenW * screenW + screenH * screenH);

            const float kTabletMinimumDiagonal = 6.5f; //screens larger than 6.5 inches are considered tablets
            // The comparison is strict, so a diagonal of exactly 6.5 inches counts as a phone.
            return screenD > kTabletMinimumDiagonal;
        }
    }
}
