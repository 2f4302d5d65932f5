/*
 * Renders a ghosting effect as a render-layer subpass. Meshes drawn in this pass use the
 * "Ghosting" material technique, and at the end of the pass the result is composited with the
 * untouched scene and a blurred copy of it. PostProcess captures the scene source and the output
 * target and copies the scene into the output. BeginPass and EndPass then work on those captured
 * targets, and EndRenderLayer drops them once the layer is done. The blur weights are half of a
 * symmetric Gaussian kernel, integrated per tap with Simpson's rule and rebuilt whenever Amount or
 * a sigma changes.
 */
using System;
using Ixtarex.Engine;
using static Ixtarex.Engine.GraphicsSystem;
using Math = System.Math;

namespace Game
{
    [Component("Graphics/PostProcess/Ghosting", false)]
    public class GhostingPostProcessComponent : RenderLayerSubpassComponent, IPostProcess
    {
        /// <summary>
        /// Full kernel width in taps. The stored filters hold only the centre and one side, so 15
        /// gives arrays of 15 / 2 + 1 = 8 weights.
        /// </summary>
        public const int FilterKernelSize = 15;

        /// <summary>
        /// Composite Simpson integration of func over [a, b] with n subintervals of width h: the
        /// ends weigh 1, odd points 4 and interior even points 2, and the sum is scaled by h / 3.
        /// This weight pattern holds only for even n. With n = 4 the points are a, a+h, a+2h, a+3h
        /// and b, weighted 1, 4, 2, 4, 1.
        /// </summary>
        public static float SimpsonRule(Func<float, float> func, float a, float b, int n)
        {
            var h = (float)(b - a) / n;
            var s = 0.0f;
            s += func(a);
            s += func(b);
            for (int i = 1; i < n; i += 2)
            {
                s += 4.0f * func(a + (i * h));
            }
            for (int i = 2; i < n - 1; i += 2)
            {
                s += 2.0f * func(a + (i * h));
            }
            return s * (h / 3.0f);
        }

        /// <summary>
        /// Integrates the unnormalised Gaussian exp(-x²/2σ²) from low to high with four Simpson
        /// intervals. The 1/(σ√2π) factor is left out because ComputeGaussianFilter1D divides by
        /// the total afterwards.
        /// </summary>
        public static double ComputeAreaUnderGaussianFunc(float sigma, float low, float high)
        {
            return SimpsonRule(x =>
            {
                var sx = x / sigma;
                return (float)Math.Exp(-0.5 * sx * sx);

            }, low, high, 4);
        }

        /// <summary>
        /// Fills outFilter with the centre tap at index 0 and one side of a symmetric kernel, each
        /// weight being the Gaussian area over that tap's bin. It then normalises so that the
        /// centre plus twice the side taps sums to 1.
        /// </summary>
        public static void ComputeGaussianFilter1D(float sigma, float[] outFilter)
        {
            var sum = 0.0f;
            // The step is chosen so the outermost bin ends at x = 3, with the centre bin one step
            // wide and every other bin two steps wide. For 8 taps, step = 3 / (0.5 + 14) ≈ 0.207,
            // so bin 7 spans 12.5 to 14.5 steps, about 2.59 to 3.0. Sigma therefore scales the
            // Gaussian against a fixed ±3 range, and with sigma 1 the kernel reaches ±3σ.
            var step = 3.0f / (0.5f + (outFilter.Length - 1) * 2);
            for (var i = 0; i < outFilter.Length; ++i)
            {
                if (i == 0)
                {
                    // The centre bin straddles zero, so it is counted once in the sum.
                    outFilter[i] = (float)ComputeAreaUnderGaussianFunc(sigma, -0.5f * step, 0.5f * step);
                    sum += outFilter[i];
                }
                else
                {
                    var area = (float)ComputeAreaUnderGaussianFunc(sigma, (0.5f + (i - 1) * 2) * step, (0.5f + (i) * 2) * step);
                    outFilter[i] = area;
                    // Each side weight stands for a mirrored pair of taps, so it is added twice to
                    // the normalising sum.
                    sum += area * 2;
                }
            }
            for (var i = 0; i < outFilter.Length; ++i)
            {
                outFilter[i] /= sum;
            }
        }

        /// <summary>
        /// Rebuilds both kernels and uploads them as filterKernel to the blur materials. The
        /// materials must exist before this runs, so the constructor loads them first.
        /// </summary>
        private void UpdateFilters()
        {
            // Amount scales both sigmas. The 0.001 floor keeps x / sigma finite at Amount 0 or
            // with negative sigmas, and a sigma that small puts nearly all weight on the centre
            // tap, so the blur effectively vanishes.
            ComputeGaussianFilter1D(GameMath.Max(0.001f, SigmaHorizontal * Amount), blurHFilter);
            ComputeGaussianFilter1D(GameMath.Max(0.001f, SigmaVertical * Amount), blurVFilter);
            IMaterialParameter parHorizontal = blurHMaterial.GetParameter("filterKernel");
            parHorizontal.SetValue(blurHFilter);
            IMaterialParameter parVertical = blurVMaterial.GetParameter("filterKernel");
            parVertical.SetValue(blurVFilter);
        }

        private float amount = 1.0f;

        public float Amount
        {
            get => amount;
            set
            {
                // Clamped to [0, 1], and the kernels are rebuilt only when the clamped value
                // actually changes, so setting 1.5 twice recomputes at most once.
                var clampedValue = GameMath.Clamp(value, 0.0f, 1.0f);
                if (clampedValue != amount)
                {
                    amount = clampedValue;
                    UpdateFilters();
                }
            }
        }

        private float sigmaHorizontal = 1.0f;

        /// <summary>
        /// Unlike Amount, the sigmas are not clamped here; zero or negative values reach the filter
        /// only through the 0.001 floor in UpdateFilters.
        /// </summary>
        public float SigmaHorizontal
        {
            get => sigmaHorizontal;
            set
            {
                if (value != sigmaHorizontal)
                {
                    sigmaHorizontal = value;
                    UpdateFilters();
                }
            }
        }

        private float sigmaVertical = 1.0f;

        public float SigmaVertical
        {
            get => sigmaVertical;
            set
            {
                if (value != sigmaVertical)
                {
                    sigmaVertical = value;
                    UpdateFilters();
                }
            }
        }

        public TextureFilter MipMapFilter { get; set; } = TextureFilter.Linear;

        public Material mGhostingEffect  = Material.FromFile("PostProcess/GhostingPostProcess.bdae", "");
        public Material mPassthrough = Material.FromFile("PostProcess/PassThrough.bdae", "");
        public string TechniqueName { get; set; } = "Ghosting";

        /// <summary>
        /// Starts true so that the first UpdateMaterialParameters call uploads the default outline,
        /// brightness and transparency.
        /// </summary>
        private bool mParametersDirty = true;

        private float mOutlineSize = 0.001f;

        public float OutlineSize
        {
            get => mOutlineSize;
            set
            {
                mOutlineSize = value;
                mParametersDirty = true;
            }
        }

        private float mBGBrightness = 0.6f;

        public float BGBrightness
        {
            get => mBGBrightness;
            set
            {
                mBGBrightness = value;
                mParametersDirty = true;
            }
        }

        private float mGhostTransparency = 1.0f;
        public float GhostTransparency
        {
            get => mGhostTransparency;
            set
            {
                mGhostTransparency = value;
                mParametersDirty = true;
            }
        }

        /// <summary>
        /// Uploads the three ghost values only when a setter has marked them dirty, then clears the
        /// flag. The flag is shared, so only the first material passed after a change receives the
        /// new values; in this class that is mGhostingEffect. A null material leaves the flag set.
        /// </summary>
        protected void UpdateMaterialParameters(Material material)
        {
            if (material != null)
            {
                if (mParametersDirty)
                {
                        
                    material.GetParameter("OutlineSize").SetValue(OutlineSize);
                    material.GetParameter("BGBrightness").SetValue(BGBrightness);
                    material.GetParameter("GhostTransparency").SetValue(GhostTransparency);
                    
                    mParametersDirty = false;
                }
            }
        }
        
        public GhostingPostProcessComponent()
        {
            blurHMaterial = Material.FromFile("PostProcess/GaussianBlur.bdae", "BlurHorizontal");
            blurVMaterial = Material.FromFile("PostProcess/GaussianBlur.bdae", "BlurVertical");
            // Half-kernel arrays of 15 / 2 + 1 = 8 entries each.
            blurHFilter = new float[FilterKernelSize / 2 + 1];
            blurVFilter = new float[FilterKernelSize / 2 + 1];
            UpdateFilters();
        }
        
        protected override void OnCreate()
        {
            base.OnCreate();
            // The EndRenderLayer handler is what releases the captured targets, and OnDestroy
            // removes it again.
            World.EndRenderLayer += EndRenderLayer;
        }

        protected override void OnDestroy()
        {
            mGhostingEffect.Dispose();
            mPassthrough.Dispose();
            blurHMaterial.Dispose();
            blurVMaterial.Dispose();
            World.EndRenderLayer -= EndRenderLayer;
            base.OnDestroy();
        }

        int IPostProcess.PostProcessPassCount => 1;

        /// <summary>
        /// Registers the post-process on the layer just below this component's own RenderLayer,
        /// given as its number in text.
        /// </summary>
        string IPostProcess.RenderLayer => (RenderLayer - 1).ToString();
        bool IPostProcess.PostProcessEnabled => true;

        private RenderTarget mSceneTarget = null;
        private RenderTarget mCurrentTarget = null;
        
        /// <summary>
        /// Called for the single post-process pass. Remembers source and target for the following
        /// subpass and copies the scene into the target, clearing it first unless it is the screen.
        /// </summary>
        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            mSceneTarget = source;
            mCurrentTarget = target;
            mCurrentTarget.BlitTexture(mSceneTarget.ColorTexture, mPassthrough, mCurrentTarget.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.ClearBuffers);
        }

        /// <summary>
        /// Once the pass number reaches this component's layer, drops the captured targets so
        /// EndPass skips compositing until PostProcess captures them again.
        /// </summary>
        private void EndRenderLayer(int currentPass)
        {
            if (currentPass >= RenderLayer && mSceneTarget != null)
            {
                mSceneTarget = null;
                mCurrentTarget = null;
            }
        } 

        /// <summary>
        /// A new one-element array is built on every read.
        /// </summary>
        public PixelFormat[] Formats => new []{ PostProcessManager.RenderTargetPixelFormat };

        public bool WithMipMaps => false; 
        private float[] blurHFilter;
        private float[] blurVFilter;
        protected Material blurHMaterial;
        protected Material blurVMaterial;
        
        protected override void BeginPass(RenderPassState state)
        {
            if (Active)
            {
                if (mCurrentTarget != null)
                {
                    // Clears only stencil, so the scene copied in by PostProcess stays in the
                    // colour buffer.
                    mCurrentTarget.Clear(Color.Clear, ClearBufferBit.Stencil);
                }

                state.MaterialTechniqueMap = TechniqueName;
                
                base.BeginPass(state);
            }
        }

        protected override void EndPass()
        {
            if (Active)
            {
                base.EndPass();

                // Compositing runs only with targets captured by PostProcess and an output that is
                // not the screen; the output's ColorTexture is copied below.
                if (mSceneTarget != null && !mCurrentTarget.IsScreenTarget)
                {
                    UpdateMaterialParameters(mGhostingEffect);
                    const PixelFormat SIMPLE_BLUR_FORMAT = PixelFormat.R8G8B8A8UNorm;
                    const int SIMPLE_BLUR_SIZE = 512;
                    const DepthFormat DEPTH_FORMAT = DepthFormat.Depth16;

                    // The blurred copy is fixed at 512×512 regardless of scene size.
                    RenderTarget blurTarget = RenderTarget.GetPooledTarget(SIMPLE_BLUR_SIZE, SIMPLE_BLUR_SIZE, SIMPLE_BLUR_FORMAT, DEPTH_FORMAT, RenderTargetOptions.None);
                    
                    // High quality runs the separable blur, first horizontal into a temporary 512
                    // target and then vertical into blurTarget. The temporary target goes back to
                    // the pool immediately.
                    if(DeviceOptionsManager.GetInstance().HighQualityGhostEffect)
                    {
                        const BlitTextureOptions BLUR_KERNELS_OPTIONS = BlitTextureOptions.ClearBuffers;
                        RenderTarget tmpBlurTarget = RenderTarget.GetPooledTarget(SIMPLE_BLUR_SIZE, SIMPLE_BLUR_SIZE, SIMPLE_BLUR_FORMAT, DEPTH_FORMAT, RenderTargetOptions.None);
                        tmpBlurTarget.BlitTexture(mSceneTarget.ColorTexture, blurHMaterial, BLUR_KERNELS_OPTIONS);
                        blurTarget.BlitTexture(tmpBlurTarget.ColorTexture, blurVMaterial, BLUR_KERNELS_OPTIONS);
                        RenderTarget.ReleasePooledTarget(tmpBlurTarget);
                    }
                    else
                    {
                        // Otherwise the scene is only copied down into the 512 target through the
                        // passthrough material, with no Gaussian pass.
                        blurTarget.BlitTexture(mSceneTarget.ColorTexture, mPassthrough, BlitTextureOptions.ClearBuffers);
                    }

                    // Sized like the scene so that the copy of the ghost-rendered output keeps
                    // full resolution.
                    RenderTarget tmpSceneTarget = RenderTarget.GetPooledTarget(mSceneTarget.Width, mSceneTarget.Height, SIMPLE_BLUR_FORMAT, DEPTH_FORMAT, RenderTargetOptions.None);

                    // Blit current scene into a temporary target so the shader has 2 textures to use while blitting into the screen
                    tmpSceneTarget.BlitTexture(mCurrentTarget.ColorTexture, mPassthrough, BlitTextureOptions.None);

                    // Blit the blurred env map over the current scene using a custom shader
                    mCurrentTarget.BlitTexture(tmpSceneTarget.ColorTexture, mSceneTarget.ColorTexture, blurTarget.ColorTexture, mGhostingEffect, mCurrentTarget.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.ClearBuffers);
                    
                    // Release the RTs
                    RenderTarget.ReleasePooledTarget(tmpSceneTarget);
                    // Every pooled target taken in this method has been returned by this point.
                    RenderTarget.ReleasePooledTarget(blurTarget);
                }
            }
        }
    }
}
