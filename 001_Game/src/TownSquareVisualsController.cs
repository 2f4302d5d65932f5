/*
 * Switches the town square between visual profiles. SetCurrentProfile looks the id up in
 * TownSquareVisualProfileManager, records it and hands the profile to ApplyProfile. ApplyProfile
 * spawns or destroys optional scene objects from templates under this object, rebuilds the ground
 * when the road flag changes, toggles the Majisto object, and copies lighting values onto
 * whichever tonemap, light and fog components are assigned. Spawned objects are kept in private
 * fields across calls, so each profile change only creates or removes what differs.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
namespace Game
{
    public class TownSquareVisualsController : GameComponent
    {
        #region Game Components
        public TonemapControl TonemapController { get; set; }
        public TonemapControl MinifigTonemapController { get; set; }
        public DirectionalLightGameComponent DirectionalLight { get; set; }
        public DistanceFogComponent DistanceFog { get; set; }
        #endregion

        #region Props
        [FileName("Template", "*.tx")]
        public string Tree1Template { get; set; }
        [FileName("Template", "*.tx")]
        public string Tree2Template { get; set; }
        [FileName("Template", "*.tx")]
        public string Boulder1Template { get; set; }
        [FileName("Template", "*.tx")]
        public string Boulder2Template { get; set; }
        [FileName("Template", "*.tx")]
        public string GroundNoRoad { get; set; }
        [FileName("Template", "*.tx")]
        public string GroundWithRoad { get; set; }
        [FileName("Template", "*.tx")]
        public string FireflyVFX { get; set; }

        /// <summary>
        /// Null while the matching object is hidden. ApplyProfile creates the object only when this
        /// field is null, so a visible object survives profile changes.
        /// </summary>
        private GameObject Tree1;
        private GameObject Tree2;
        private GameObject Boulder1;
        private GameObject Boulder2;
        private GameObject GroundObject;
        private GameObject Fireflies;
        /// <summary>
        /// The road flag the current GroundObject was built with. It is compared against the next
        /// profile to decide whether the ground must be rebuilt.
        /// </summary>
        private bool cachedRoadComplete = false;

        #endregion

        #region Members
        /// <summary>
        /// Changed only by SetCurrentProfile, after a successful lookup.
        /// </summary>
        private TownSquareVisualProfileId mCurrentProfileId;
        #endregion

        #region Properties
        public static TownSquareVisualsController Instance
        {
            get
            {
                return GameApplication.Instance.World.GetActiveComponent<TownSquareVisualsController>();
            }
        }

        public TownSquareVisualProfileId CurrentProfileId
        {
            get => mCurrentProfileId;
        }

        public void SetCurrentProfile(TownSquareVisualProfileId id)
        {
            // An unknown id is logged and leaves both the current id and the scene as they were.
            if (TownSquareVisualProfileManager.Instance.Profiles.ContainsKey(id))
            {
                mCurrentProfileId = id;
                ApplyProfile(TownSquareVisualProfileManager.Instance.Profiles[id]);
            }

            else
                LogUtils.Error(string.Format("Trying to set a null profile with Id: {0}", id));
        }

        /// <summary>
        /// Precondition: profile.LightingProfile must be set whenever any of the four lighting
        /// components is assigned, because its fields are read without a null check.
        /// </summary>
        private void ApplyProfile(TownSquareVisualProfile profile)
        {
            bool enableMajisto = false;
            
            if (profile.MajistoPresentInTown)
            {
                enableMajisto = true;
            }

            // A visible tree that is already spawned matches neither branch, so the existing tree
            // is left as it is.
            if (profile.LTreeVisible && Tree1 == null)
            {
                Tree1 = TemplateUtils.CreateObject(GameObject, Tree1Template);
            }
            else if (!profile.LTreeVisible)
            {
                // The field is cleared after Destroy, so a later profile that shows the tree
                // creates it again.
                Tree1?.Destroy();
                Tree1 = null;
            }

            if (profile.RTreeVisible && Tree2 == null)
            {
                Tree2 = TemplateUtils.CreateObject(GameObject, Tree2Template);
            }
            else if(!profile.RTreeVisible)
            {
                Tree2?.Destroy();
                Tree2 = null;
            }

            if(profile.LBoulderVisible && Boulder1 == null )
            {
                Boulder1 = TemplateUtils.CreateObject(GameObject, Boulder1Template);
            }
            else if (!profile.LBoulderVisible)
            {
                Boulder1?.Destroy();
                Boulder1 = null;
            }
            
            if(profile.RBoulderVisible && Boulder2 == null)
            {
                Boulder2 = TemplateUtils.CreateObject(GameObject, Boulder2Template);
            }
            else if (!profile.RBoulderVisible)
            {
                Boulder2?.Destroy();
                Boulder2 = null;
            }

            // Fireflies follow the same create-or-destroy rule as the trees and boulders, keyed on
            // TownSquareVFX.
            if (profile.TownSquareVFX && Fireflies == null)
            {
                Fireflies = TemplateUtils.CreateObject(GameObject, FireflyVFX);
            }
            else if (!profile.TownSquareVFX)
            {
                Fireflies?.Destroy();
                Fireflies = null;
            }

            // Example: the first call, with RoadComplete false, finds GroundObject null and builds
            // GroundNoRoad. A later profile with RoadComplete true differs from the cached false,
            // so the old ground is destroyed, GroundWithRoad is built and the cache becomes true.
            // Another profile with RoadComplete true then skips this block.
            if (cachedRoadComplete != profile.RoadComplete || GroundObject == null)
            {
                GroundObject?.Destroy();
                GroundObject = TemplateUtils.CreateObject(GameObject, profile.RoadComplete ? GroundWithRoad : GroundNoRoad );
                cachedRoadComplete = profile.RoadComplete;
            }

            // Skipped when no TownSquareController is active or the controller has no Majisto
            // object.
            GameObject MajistoObject = TownSquareController.Instance?.MajistoObject;
            if (MajistoObject != null)
                MajistoObject.Enabled = enableMajisto;
            
            // Each lighting block runs only when its component is assigned, and an unassigned
            // component keeps its previous settings.
            if(TonemapController != null)
            {
                TonemapController.Slope = profile.LightingProfile.ToneMapSlope;
                TonemapController.Toe = profile.LightingProfile.ToneMapToe;
                TonemapController.Shoulder = profile.LightingProfile.ToneMapShoulder;
                TonemapController.BlackClip = profile.LightingProfile.ToneMapBlackClip;
                TonemapController.WhiteClip = profile.LightingProfile.ToneMapWhiteClip;
                TonemapController.AmbientMultiplier = profile.LightingProfile.AmbientMultiplier;
            }

            // Minifigs take their own tonemap values from the Minifig_ fields of the same lighting
            // profile.
            if(MinifigTonemapController != null)
            {
                MinifigTonemapController.Slope = profile.LightingProfile.Minifig_ToneMapSlope;
                MinifigTonemapController.Toe = profile.LightingProfile.Minifig_ToneMapToe;
                MinifigTonemapController.Shoulder = profile.LightingProfile.Minifig_ToneMapShoulder;
                MinifigTonemapController.BlackClip = profile.LightingProfile.Minifig_ToneMapBlackClip;
                MinifigTonemapController.WhiteClip = profile.LightingProfile.Minifig_ToneMapWhiteClip;
                MinifigTonemapController.AmbientMultiplier = profile.LightingProfile.Minifig_AmbientMultiplier;
            }

            if (DirectionalLight != null)
            {
                DirectionalLight.Intensity = profile.LightingProfile.DirectionLightIntensity;
            }

            if(DistanceFog != null)
            {
                DistanceFog.MaxDistance = profile.LightingProfile.FogMaxDistance;
                DistanceFog.GradientTexture = profile.LightingProfile.FogGradientTexture;
            }
        }
        #endregion
    }
}
