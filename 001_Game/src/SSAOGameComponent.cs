/*
 * Screen-space ambient occlusion post-process built on GaussianBlur and run in five passes. Pass 0
 * copies the scene colour and keeps that texture. Pass 1 renders occlusion from depth with a
 * technique chosen by RotatingKernel and Viewspace, and passes 2 and 3 blur horizontally and
 * vertically with the base blur materials. Pass 4 merges the result with the saved colour. The
 * passes must run in order, because pass 4 reads the texture stored by pass 0.
 */
using System;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Util;
using lannelia;


namespace Game
{
    [Component("Graphics/PostProcess/SSAO")]
    class SSAOGameComponent : GaussianBlur
    {
        /// <summary>
        /// Path behind NoiseTexture; writing this field directly loads no texture.
        /// </summary>
        public string mNoiseTextureStr;
        private Texture mNoiseTexture;
        /// <summary>
        /// Colour texture stored in pass 0, then read and cleared in pass 4.
        /// </summary>
        private Texture mColorTextureTarget0;
        private bool mDebugView = false;

        //KM_SSAO options
        [Category("010.KM SSAO")]
        public bool RotatingKernel { get; set; } = false;
        /// <summary>
        /// Selects the viewspace techniques, which take the 3D noise and projection matrices,
        /// instead of the screen-space ones, which take fMaxz and fDivFactor.
        /// </summary>
        private bool Viewspace = false;

        private Material mKMSSAOmaterial = Material.FromFile("PostProcess/KMSSAO.bdae", "");
        private Material mPassThrough = Material.FromFile("PostProcess/PassThrough.bdae", "");

        /// <summary>
        /// X, Y, Z and W back Radius, RadiusScale, MinRadius and MaxRadius and are sent together as
        /// v4SamplingRadius.
        /// </summary>
        private Vector4 mSamplingRadius = new Vector4(0.51f, 390f, 0.5f, 0.52f);

        [Category("010.KM SSAO")]
        public float MaxZ { get; set; } = 0.00003f;
        [Category("010.KM SSAO")]
        public float DivFactor { get; set; } = 2.8f;

        public SSAOGameComponent()
        {
            // Writes mSamplingRadius.X, replacing the 0.51 initializer with 3.
            Radius = 3f;
            SSAOEnabled = true;
            SSAOStrength = 1f;
        }

        public override void Dispose()
        {
            base.Dispose();

            mKMSSAOmaterial?.Dispose();
            mKMSSAOmaterial = null;
            mPassThrough?.Dispose();
            mPassThrough = null;
            if (mNoiseTexture != null)
            {
                mNoiseTexture.Dispose();
                mNoiseTexture = null;
            }
        }
        public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            switch (pass)
            {
                // Pass-through copy of the scene colour; the target's texture is kept for the
                // merge in pass 4.
                case 0:
                    target.BlitTexture(source.ColorTexture, mPassThrough, BlitTextureOptions.OnScreen);
                    mColorTextureTarget0 = target.ColorTexture;
                    break;

                case 1:
                    // Picks one of four techniques: a rotating or static kernel, each in a
                    // viewspace or screen-space form. Only the rotating ones bind the noise
                    // texture, as a 3D or 2D sampler.
                    if (RotatingKernel)
                    {
                        if (Viewspace)
                        {
                            mKMSSAOmaterial.CurrentTechnique = "RotatingKernelViewspace";
                            mKMSSAOmaterial.GetParameter("texNormalNoise3d").SetValue(mNoiseTexture);
                        }
                        else
                        {
                            mKMSSAOmaterial.CurrentTechnique = "RotatingKernel";
                            mKMSSAOmaterial.GetParameter("texNormalNoise2d").SetValue(mNoiseTexture);
                        }
                    }
                    else
                    {
                        if (Viewspace)
                            mKMSSAOmaterial.CurrentTechnique = "StaticKernelViewspace";
                        else
                            mKMSSAOmaterial.CurrentTechnique = "StaticKernel";
                    }
                    UpdateKMmaterial(renderInfo);

                        Vector2 texel;
                        float width = source.ColorTexture.Width;
                        float height = source.ColorTexture.Height;

                        if (width > height)
                            texel = new Vector2(height / width, 1);
                        else
                            texel = new Vector2(1, width / height);

                        // Occlusion is computed from the source's depth texture, not its colour.
                        target.BlitTexture(source.DepthTexture, mKMSSAOmaterial, BlitTextureOptions.OnScreen);
                    break;

                // Blur
                case 2:
                    // blurHMaterial and blurVMaterial come from the GaussianBlur base.
                    target.BlitTexture(source.ColorTexture,blurHMaterial,BlitTextureOptions.OnScreen);
                    break;
                case 3:
                    target.BlitTexture(source.ColorTexture, blurVMaterial, BlitTextureOptions.OnScreen);
                    break;

                // Merge
                case 4:
                    mKMSSAOmaterial.CurrentTechnique = "Merge";
                    // Blends the blurred occlusion with the pass-0 colour; the blit uses no
                    // options when the target is the screen and OnScreen otherwise.
                    target.BlitTexture(source.ColorTexture, mColorTextureTarget0, mKMSSAOmaterial, target.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.OnScreen);
                    // Cleared after use, so each frame's pass 0 must store it again.
                    mColorTextureTarget0 = null;
                    break;
            }
        }

        private void UpdateKMmaterial(RenderInfo renderInfo)
        {
            IntPtr viewId = renderInfo.ViewId;
            // Without a camera, the near/far and projection parameters keep whatever values they
            // were last given.
            if (renderInfo.Camera != null)
            {
                float camNear = renderInfo.Camera.Near;
                float camFar = renderInfo.Camera.Far;

                // Z and W are (1 - far/near)/2 and (1 + far/near)/2; for example, near 0.1 and far
                // 100 give a ratio of 1000, so the vector is (0.1, 100, -499.5, 500.5).
                Vector4 fnearfar = new Vector4(camNear, camFar, (1.0f - camFar / camNear) * 0.5f, (1.0f + camFar / camNear)*0.5f);
                mKMSSAOmaterial?.GetParameter("v4CameraNearFar").SetValue(fnearfar);

                if (Viewspace)
                {
                    mKMSSAOmaterial?.GetParameter("m44CameraProj").SetValue(renderInfo.Camera.Projection);
                    mKMSSAOmaterial?.GetParameter("m44CameraProjInv").SetValue(renderInfo.Camera.ProjectionInverse);
                }
            }

            // Strength is scaled by 10000 before it reaches the shader, so 1 becomes 10000.
            mKMSSAOmaterial?.GetParameter("fMultiplier").SetValue(SSAOStrength*10000.0f);
            mKMSSAOmaterial?.GetParameter("v4SamplingRadius").SetValue(mSamplingRadius);
            // fMaxz and fDivFactor are set only for the screen-space techniques.
            if (!Viewspace)
            {
                mKMSSAOmaterial?.GetParameter("fMaxz").SetValue(MaxZ);
                mKMSSAOmaterial?.GetParameter("fDivFactor").SetValue(DivFactor);
            }
        }

        
        [Texture]
        [DefaultValue("3d/VFX/Perlin4.tga")]
        public String NoiseTexture
        {
            get { return mNoiseTextureStr; }
            set
            {
                mNoiseTextureStr = value;
                // A load failure is swallowed; mNoiseTexture then keeps its previous texture, or
                // null.
                try
                {
                    mNoiseTexture = Texture.FromFile(value, Texture.CreateOptions.GenerateMipmaps);
                }
                catch (Exception)
                {
                }
                if (mNoiseTexture != null)
                    mNoiseTexture.Filter = TextureFilter.Anisotropic; 
            }
        }
        [Category("000.SSAO General")]
        public float Radius { get => mSamplingRadius.X; set => mSamplingRadius.X = value; }
        [Category("000.SSAO General")]
        bool SSAOEnabled { get; set; }
        [Category("000.SSAO General")]
        public bool DebugView { get => mDebugView; 
            // Setting DebugView turns the material's Debug technique modifier on or off.
            set { mKMSSAOmaterial.SetTechniqueModifierEnabled("Debug",value); mDebugView = value; }
        }
        [Category("000.SSAO General")]
        public float SSAOStrength { get; set; }

        /// <summary>
        /// Five passes, matching cases 0 to 4 of PostProcess.
        /// </summary>
        public override int PostProcessPassCount => 5;

        /// <summary>
        /// RadiusScale, MinRadius and MaxRadius read and write Y, Z and W of the shared sampling
        /// vector.
        /// </summary>
        [Category("010.KM SSAO")]
        public float RadiusScale { get => mSamplingRadius.Y; set => mSamplingRadius.Y = value; }
        [Category("010.KM SSAO")]
        public float MinRadius { get => mSamplingRadius.Z; set => mSamplingRadius.Z = value; }
        [Category("010.KM SSAO")]
        public float MaxRadius { get => mSamplingRadius.W; set => mSamplingRadius.W = value; }
    }
}
