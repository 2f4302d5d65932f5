/*
 * Draws distance-based fog as a single post-process pass that blits the source color and depth
 * through the "DistanceFog" material. Property setters only store values and raise a dirty flag,
 * and UpdateMaterialParameters copies them into the material in one batch and then clears the
 * flag. Each PostProcess call first recomputes the noise tiling if the target size changed, then
 * flushes any pending parameters. It then sets the camera near and far values, which change every
 * frame, and performs the blit. The constructor registers two global material parameters, which
 * carry the fog gradient and the maximum distance to other shaders.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;

namespace Game
{
    [Component("Graphics/PostProcess/DistanceFog", false)]
    public class DistanceFogComponent : Component, IPostProcess, IDisposable
    {
        /// <summary>
        /// Starts true so the first PostProcess call uploads every parameter even if no setter has
        /// run.
        /// </summary>
        private bool mParametersDirty = true;
        private float mMaxDistance = 100f;
        private Texture mGradient;
        private string mGradientFilePath;
        private Texture mNoise;
        private string mNoiseFilePath;
        private float mNoiseStrength;
        private Vector2 mNoiseScale;
        /// <summary>
        /// Last target size seen by PostProcess; both start at 0, so the first real target always
        /// triggers a noise-scale computation.
        /// </summary>
        private int mCacheWidth, mCacheHeight;
        private IMaterialParameter mGlobalCamFogParams, mGlobalFogGradient;

        protected void UpdateMaterialParameters(Material material)
        {
            if (material != null)
            {
                // Only values changed by a setter or by a resize are pushed here; camera near and
                // far are set separately every frame in PostProcess.
                if (mParametersDirty)
                {
                    material.GetParameter("MaxDist").SetValue(mMaxDistance);
                    material.GetParameter("FogGradient").SetValue(mGradient);
                    // The gradient is also published globally, so any material reading
                    // "FogGradientTex" gets the same texture.
                    mGlobalFogGradient.SetValue(mGradient);
                    material.GetParameter("Noise").SetValue(mNoise);
                    material.GetParameter("NoiseStrength").SetValue(mNoiseStrength);
                    material.GetParameter("NoiseScale").SetValue(mNoiseScale);

                    mParametersDirty = false;
                }
            }
        }

        public bool PostProcessEnabled
        {
            get
            {
                // The pass counts as enabled only after both textures loaded, and PostProcess
                // reads the noise texture's width and height.
                return (mGradient != null && mNoise != null);
            }
        }

        public int PostProcessPassCount
        {
            get
            {
                return 1;
            }
        }

        public float MaxDistance
        {
            get
            {
                return mMaxDistance;
            }

            set
            {
                mMaxDistance = value;
                mParametersDirty = true;
            }
        }

        [Texture]
        public string GradientTexture
        {
            get
            {
                return mGradientFilePath;
            }

            set
            {
                mGradientFilePath = value;
                Texture fogGradient = null;
                try
                {
                    // A failed load is swallowed, which leaves mGradient null and so turns
                    // PostProcessEnabled off.
                    fogGradient = Texture.FromFile(mGradientFilePath, Texture.CreateOptions.CacheOrRestore);
                    fogGradient.Filter = TextureFilter.BilinearNoMip;
                    // Clamp keeps lookups past the gradient's ends on the edge colors instead of
                    // wrapping around.
                    fogGradient.WrapMode = TextureWrap.Clamp;
                }
                catch (Exception)
                {
                }

                mGradient = fogGradient;
                mParametersDirty = true;
            }
        }

        [Texture]
        public string NoiseTexture
        {
            get
            {
                return mNoiseFilePath;
            }

            set
            {
                mNoiseFilePath = value;
                Texture fogNoise = null;
                try
                {
                    fogNoise = Texture.FromFile(mNoiseFilePath, Texture.CreateOptions.CacheOrRestore);
                    fogNoise.Filter = TextureFilter.BilinearNoMip;
                    // Repeat lets the noise tile across the screen, with the tile count taken from
                    // mNoiseScale.
                    fogNoise.WrapMode = TextureWrap.Repeat;
                }
                catch (Exception)
                {
                }

                mNoise = fogNoise;
                mParametersDirty = true;
            }
        }

        public float NoiseStrength
        {
            get
            {
                return mNoiseStrength;
            }

            set
            {
                mNoiseStrength = value;
                mParametersDirty = true;
            }
        }

        public String RenderLayer
        {
            get;
            set;
        }


        /// <summary>
        /// Field initializer, so the material exists before the constructor body and before any
        /// PostProcess call.
        /// </summary>
        private Material mMaterial = Material.FromFile("PostEffects.bdae", "DistanceFog");

        public DistanceFogComponent()
        {

            mGlobalCamFogParams = Material.AddGlobalParameter("CameraFogMax", typeof(float));
            mGlobalFogGradient = Material.AddGlobalParameter("FogGradientTex", typeof(Texture2D));
        }

        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // Example: a 1920x1080 target with 256x256 noise gives a scale of 7.5 x 4.21875, so
            // noise texels map one-to-one to target pixels.
            if (target.Width != mCacheWidth || target.Height != mCacheHeight)
            {
                mNoiseScale = new Vector2((float)(target.Width) / mNoise.Width, (float)(target.Height) / mNoise.Height);
                mParametersDirty = true;

                mCacheWidth = target.Width;
                mCacheHeight = target.Height;
            }

            UpdateMaterialParameters(mMaterial);

            CameraComponent camera = renderInfo.Camera;
            // With no camera, or a destroyed one, the material keeps the near and far values from
            // the previous frame.
            if (camera != null && !camera.Destroyed)
            {
                mMaterial.GetParameter("CamNear").SetValue(camera.Near);
                mMaterial.GetParameter("CamFar").SetValue(camera.Far);

                mGlobalCamFogParams.SetValue(mMaxDistance);
            }

            // Offscreen targets get KeepClearBits, while a screen target gets no options.
            target.BlitTexture(source.ColorTexture,
                               source.DepthTexture,
                               mMaterial,
                               target.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.KeepClearBits);
        }

        public void Dispose()
        {
            // Each member is nulled after disposal, so a second Dispose call does nothing.
            mNoise?.Dispose();
            mGradient?.Dispose();
            mMaterial?.Dispose();

            mMaterial = null;
            mNoise = null;
            mGradient = null;
        }
    }
}
