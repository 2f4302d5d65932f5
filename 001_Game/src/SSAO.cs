/*
 * A single-pass post-process that runs the "SSAO" technique from PostEffects.bdae over the source
 * target's colour and depth. Its occlusion and highlight settings, plus a noise texture loaded
 * from a file path, are kept in fields. Every property setter pushes all of them to the material
 * through UpdateMaterial. Per-frame camera data (view, position, inverse projection) is set in
 * PostProcess just before the blit into the target.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Ixtarex.Engine.Component(COMPONENTPATH)]
    public class SSAO : PostProcessComponent
    {
        #region Constants
        public const String COMPONENTPATH = "Graphics/PostProcess/SSAO";
        #endregion

        #region Attributes
        /// <summary>
        /// The component owns this texture: it is disposed when replaced and in Dispose.
        /// </summary>
        private Texture mNoiseTex = null;
        private String mNoiseFilePath = "";
        private float m_radius = 0.05f;
        private float m_occ_ray_angle_min = 0.3f;
        private float m_occ_base = 0.25f;
        private float m_occ_strength = 1.0f;
        private Ixtarex.Engine.Color m_occ_color = Ixtarex.Engine.Color.Black;
        private float m_hlt_ray_angle_min = 0.3f;
        private float m_hlt_base = 0.8f;
        private float m_hlt_strength = 1.0f;
        private Ixtarex.Engine.Color m_hlt_color = Ixtarex.Engine.Color.White;
        #endregion

        #region PostProcessComponent Members
        public override Boolean PostProcessEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// With one pass, the pass argument of PostProcess is never needed to pick a step.
        /// </summary>
        public override Int32 PostProcessPassCount
        {
            get { return 1; }
        }
        #endregion 

        #region Properties
        [TextureAttribute]
        public String NoiseTexture
        {
            get { return mNoiseFilePath; }
            set
            {
                mNoiseFilePath = value;
                Texture tex = null;
                try
                {
                    // If loading throws, the exception is dropped and tex stays null, so the
                    // sampler receives null.
                    tex = Texture.FromFile(mNoiseFilePath, Texture.CreateOptions.DoNotOptimize);
                }
                catch (Exception) {}
                // The old texture is disposed even when the new load failed, so the component
                // holds at most one noise texture.
                mNoiseTex?.Dispose();
                mNoiseTex = tex;
                UpdateMaterial();
            }
        }

        public float RadiusSize
        {
            get { return m_radius; }
            set
            {
                m_radius = value;
                // UpdateMaterial resends every parameter, not only the changed one. The other
                // setters behave the same way.
                UpdateMaterial();
            }
        }

        public float OcclusionAngleMin
        {
            get { return m_occ_ray_angle_min; }
            set
            {
                m_occ_ray_angle_min = value;
                UpdateMaterial();
            }
        }

        public float OcclusionBase
        {
            get { return m_occ_base; }
            set
            {
                m_occ_base = value;
                UpdateMaterial();
            }
        }

        public float OcclusionStrength
        {
            get { return m_occ_strength; }
            set
            {
                m_occ_strength = value;
                UpdateMaterial();
            }
        }

        public Ixtarex.Engine.Color OcclusionColor
        {
            get { return m_occ_color; }
            set
            {
                m_occ_color = value;
                UpdateMaterial();
            }
        }

        public float HighlightAngleMin
        {
            get { return m_hlt_ray_angle_min; }
            set
            {
                m_hlt_ray_angle_min = value;
                UpdateMaterial();
            }
        }

        public float HighlightBase
        {
            get { return m_hlt_base; }
            set
            {
                m_hlt_base = value;
                UpdateMaterial();
            }
        }

        public float HighlightStrength
        {
            get { return m_hlt_strength; }
            set
            {
                m_hlt_strength = value;
                UpdateMaterial();
            }
        }

        public Ixtarex.Engine.Color HighlightColor
        {
            get { return m_hlt_color; }
            set
            {
                m_hlt_color = value;
                UpdateMaterial();
            }
        }

        public PixelFormat[] Formats
        {
            // Returns a new one-element array on each read.
            get { return new[] { PixelFormat.R32G32B32A32_FLOAT }; }
        }

        /// <summary>
        /// Disposes every non-null target and then empties the dictionary. A null dictionary is
        /// ignored.
        /// </summary>
        private void DisposeTargets(Dictionary<int, RenderTarget> targets)
        {
            if (targets != null)
            {
                foreach (KeyValuePair<int, RenderTarget> kvp in targets)
                {
                    kvp.Value?.Dispose();
                }
                targets.Clear();
            }
        }

        public override void Dispose()
        {
            // The base is disposed first, then the noise texture this class owns.
            base.Dispose();
            mNoiseTex?.Dispose();
        }
        #endregion

        /// <summary>
        /// The base constructor receives the effect file. The technique and depth test are set here
        /// so the material is usable before any property change.
        /// </summary>
        public SSAO()
            : base("PostEffects.bdae")
        {
            material.CurrentTechnique = "SSAO";
            material.DepthTestEnabled = true;
        }

        protected override void UpdateMaterial()
        {
            // The base update runs first, and the technique and depth test are then applied again
            // on top of it. All ten shader parameters are set only when a material exists.
            base.UpdateMaterial();
            if (material != null)
            {
                material.CurrentTechnique = "SSAO";
                material.DepthTestEnabled = true;
                material.GetParameter("RandomTextureSampler").SetValue(mNoiseTex);
                material.GetParameter("radius").SetValue(m_radius);
                material.GetParameter("occ_ray_angle_min").SetValue(m_occ_ray_angle_min);
                material.GetParameter("occ_base").SetValue(m_occ_base);
                material.GetParameter("occ_strength").SetValue(m_occ_strength);
                // ToVector3 passes only three colour components, so the colour's alpha does not
                // reach the shader.
                material.GetParameter("occ_color").SetValue(m_occ_color.ToVector3());
                material.GetParameter("hlt_ray_angle_min").SetValue(m_hlt_ray_angle_min);
                material.GetParameter("hlt_base").SetValue(m_hlt_base);
                material.GetParameter("hlt_strength").SetValue(m_hlt_strength);
                material.GetParameter("hlt_color").SetValue(m_hlt_color.ToVector3());
            }
        }

        public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, Int32 pass)
        {
            Matrix4 viewMatrix = World.MainCamera.View;
            // The view matrix keeps its rotation part, but its translation is replaced by the
            // camera's world position before it is sent as CamView.
            viewMatrix.Translation = World.MainCamera.GameObject.WorldPosition;

            // The null-conditional covers only a missing material; the result of GetParameter is
            // used as is.
            material?.GetParameter("CamView").SetValue(viewMatrix);
            material?.GetParameter("CamPos").SetValue(World.MainCamera.GameObject.WorldPosition);
            material?.GetParameter("CamInvProjection").SetValue(World.MainCamera.ProjectionInverse);
            // On the screen target the output is blended; otherwise it is drawn without clearing
            // the target first.
            target.BlitTexture(source.ColorTexture, source.DepthTexture, this.material, (target.IsScreenTarget) ? BlitTextureOptions.UseBlending : BlitTextureOptions.DoNotClearRenderTarget);
        }
    }
}
