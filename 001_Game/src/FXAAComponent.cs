/*
 * Applies FXAA as a single blit pass through the "FXAA" technique of the PostEffects material. The
 * pass is switched by the device options and is on when no options manager exists.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Graphics/PostProcess/FXAA", false)]
    public class FXAAComponent : Ixtarex.Engine.PostProcessComponent
    {
        public override bool PostProcessEnabled
        {
            get
            {
                // If GetInstance returns null, the ?? fallback enables the pass.
                return DeviceOptionsManager.GetInstance()?.EnableFXAA ?? true;
            }
        }

        public override int PostProcessPassCount
        {
            get
            {
                return 1;
            }
        }

        public PixelFormat[] Formats => new[] { PixelFormat.R8G8B8A8UNorm };

        /// <summary>
        /// Disposes each non-null render target value, then empties the dictionary so no disposed
        /// target stays reachable through it.
        /// </summary>
        private void DisposeTargets(Dictionary<int, RenderTarget> targets)
        {
            if (targets != null)
            {
                foreach (var target in targets)
                {
                    target.Value?.Dispose();
                }

                targets.Clear();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public FXAAComponent() : base("PostEffects.bdae", false)
        {
            material.CurrentTechnique = "FXAA";
            material.DepthTestEnabled = false;
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            if (material != null)
            {
                // Reapplied after base.UpdateMaterial, so the FXAA technique and disabled depth
                // test hold whenever the base class refreshes the material.
                material.CurrentTechnique = "FXAA";
                material.DepthTestEnabled = false;
            }
        }

        public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // Offscreen targets get KeepClearColor, while the screen target gets no options.
            target.BlitTexture(source.ColorTexture,
                               source.DepthTexture,
                               material,
                               target.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.KeepClearColor);
        }
    }
}
