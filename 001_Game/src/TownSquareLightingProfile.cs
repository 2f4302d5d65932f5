/*
 * Holds the lighting values that one town square visual profile applies: a tonemap curve and
 * ambient multiplier for the town, a second set for minifigs, a directional light intensity, and a
 * fog distance with its gradient texture. TownSquareVisualsController.ApplyProfile copies each
 * value onto the matching scene component when that component is assigned.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public class TownSquareLightingProfile : GameComponent
    {
        #region Visual Parameters

        #region CivTown TonemapControl
        public float ToneMapSlope { get; set; }
        public float ToneMapToe { get; set; }
        public float ToneMapShoulder { get; set; }
        public float ToneMapBlackClip { get; set; }
        public float ToneMapWhiteClip { get; set; }
        [Color]
        public Color AmbientMultiplier { get; set; }
        #endregion

        #region Minifig Tonemap Control
        /// <summary>
        /// These values go to MinifigTonemapController, separately from the town tonemap values
        /// above.
        /// </summary>
        public float Minifig_ToneMapSlope { get; set; }
        public float Minifig_ToneMapToe { get; set; }
        public float Minifig_ToneMapShoulder { get; set; }
        public float Minifig_ToneMapBlackClip { get; set; }
        public float Minifig_ToneMapWhiteClip { get; set; }
        [Color]
        public Color Minifig_AmbientMultiplier { get; set; }
        #endregion

        #region Directional Light
        public float DirectionLightIntensity { get; set; }
        #endregion

        #region Distance Fog
        public int FogMaxDistance { get; set; }
        [Texture]
        public string FogGradientTexture { get; set; }
        #endregion

        #endregion
    }
}
