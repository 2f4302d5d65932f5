/*
 * Applies one gamma-correction pass: the "GammaCorrect" technique of the PostProd material blits
 * the source color into the target, with the target's own color texture as a second input.
 */
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Engine;
using Common;

namespace Game
{
    [global::Ixtarex.Engine.Component("Graphics/PostProcess/Linear to Gamma")]
    public class GammaPostProcessComponent : PostProcessComponent
    {
        public GammaPostProcessComponent ()
            : base ("PostProcess/PostProd.bdae",true)
        {
            Name = "Gamma";
        }

        public override void PostProcess (RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            material.CurrentTechnique = "GammaCorrect";
            target.BlitTexture (source.ColorTexture, target.ColorTexture, material, BlitTextureOptions.None);
        }
    }
}
