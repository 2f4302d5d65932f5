/*
 * Blurs and tints the rendered frame as a post process that fades in or out over a set time.
 * ToggleBlur starts a transition, and each PostProcess call advances a timer, eases the blur
 * level, copies the frame into a power-of-two texture with mipmaps and draws it through the blur
 * material onto the target. When a fade in ends, it either keeps blurring live or, if asked,
 * renders one static blurred texture, hands it out through OnBlurComplete and switches itself off.
 * When a fade out ends, it raises OnBlurOutComplete, switches off and frees its materials and
 * textures, which PostProcess reloads on next use.
 */
using System;
using Ixtarex.Engine;
using static Ixtarex.Engine.GraphicsSystem;

namespace Game
{
    [Component("Graphics/PostProcess/ScreenBlur", false)]
    public class ScreenBlurPostProcessComponent : Component, IPostProcess, IDisposable
    {
        public Color DimmingColor { get { return mDimmingColor;} set { mDimmingColor = value; } }
        public float BlurAmount { get { return mBlurAmount; } set { mBlurAmount = value; } }
        public float DefaultBlurInTime { get { return mDefaultBlurInTime; } set { mDefaultBlurInTime = value; } }
        public float DefaultBlurOutTime { get { return mDefaultBlurOutTime; } set { mDefaultBlurOutTime = value; } }

        private Color mDimmingColor = Color.White;
        private float mBlurAmount = 6.0f;
        private float mDefaultBlurInTime = 1.0f;
        private float mDefaultBlurOutTime = 1.0f;
        /// <summary>
        /// Duration in seconds of the running transition, set by each ToggleBlur call.
        /// </summary>
        private float CurrentBlurTime = 1.0f;

        public event Action<Texture> OnBlurComplete;
        public event Action OnBlurOutComplete;

        /// <summary>
        /// Progress of the running transition from 0 to 1. mBlurCounter starts at positive
        /// infinity, so before any toggle the ratio is 1.
        /// </summary>
        private float BlurRatio
        {
            get
            {
                return GameMath.Clamp01(mBlurCounter / CurrentBlurTime);
            }
        }

        public void ToggleBlur(bool ActivateBlur, bool ReturnStaticTexture, float BlurTime) // when activating/blurring in, use texture to display | when DEactivating/blurring out return null
        {
            // Asking for the state already set does nothing, so a new duration or static flag is
            // ignored too.
            if (mBlurActive != ActivateBlur)
            {
                CurrentBlurTime = BlurTime;
                // An unfinished transition is taken over part-way instead of restarting from zero.
                if (BlurRatio < 1)
                {
                    if (mBlurActive)
                    {
                        // Fading in and now fading out: the counter is set to (1 -
                        // sqrt(mCurrentBlur)) times the new duration.
                        mBlurCounter = Math.Abs((float)Math.Sqrt(mCurrentBlur) - 1) * CurrentBlurTime;
                    }
                    else
                    {
                        // Fading out and now fading in: the counter is chosen so the fade-in curve
                        // resumes at the current level. Example: mCurrentBlur 0.75 gives 1 -
                        // sqrt(0.25) = 0.5, so the counter is 0.5T and 1 - (0.5 - 1)^2 = 0.75.
                        mBlurCounter = Math.Abs((float)Math.Sqrt(1 - mCurrentBlur) - 1) * CurrentBlurTime;
                    }
                }
                else
                {
                    // After a finished transition the new one runs its full curve.
                    mBlurCounter = 0;
                }

                // PostProcess turns this off again after a static capture or at the end of a fade
                // out.
                this.PostProcessEnabled = true;

                mBlurActive = ActivateBlur;
                if (mBlurActive)
                {
                    // Only a fade in can end with a static texture, so a fade out always clears
                    // the flag.
                    mReturnStaticTexture = ReturnStaticTexture;
                }
                else
                {
                    mReturnStaticTexture = false;
                }
                // The layer follows the argument, not the stored flag, so a fade out called with
                // true still selects "10050".
                if (ReturnStaticTexture) RenderLayer = "10050";
                else RenderLayer = "9099";
            }
        }

        /// <summary>
        /// Picks the default in or out duration by direction.
        /// </summary>
        public void ToggleBlur(bool ActivateBlur, bool ReturnStaticTexture)
        {
            if (ActivateBlur) ToggleBlur(ActivateBlur, ReturnStaticTexture, DefaultBlurInTime);
            else ToggleBlur(ActivateBlur, ReturnStaticTexture, DefaultBlurOutTime);
        }

        /// <summary>
        /// Seconds since the running transition began.
        /// </summary>
        float mBlurCounter = float.PositiveInfinity;
        /// <summary>
        /// Blur level from 0 (none) to 1 (full), recomputed on every PostProcess call.
        /// </summary>
        float mCurrentBlur = 0.0f;
        bool mReturnStaticTexture = false;
        bool mBlurActive = false;

        /// <summary>
        /// Loaded here and reloaded in PostProcess after Dispose has cleared them.
        /// </summary>
        public Material mScreenBlurEffect = Material.FromFile("PostProcess/ScreenBlur.bdae", "");
        public Material mPassthrough = Material.FromFile("PostProcess/PassThrough.bdae", "");
        RenderTarget mblurTexture = null;
        RenderTarget mblurFinal = null;

        bool PostProcessEnabled = false;

        bool IPostProcess.PostProcessEnabled
        {
            get
            {
                return this.PostProcessEnabled;
            }
        }

        int IPostProcess.PostProcessPassCount
        {
            get
            {
                return 1;
            }
        }

        string mTechniqueName = "default";
        /// <summary>
        /// Setting the technique also applies it to the blur material, and
        /// MScreenBlurEffect_DataChanged reloads with it.
        /// </summary>
        public string TechniqueName { get { return mTechniqueName; } set
            {
                mTechniqueName = value;
                mScreenBlurEffect.CurrentTechnique = mTechniqueName;
            } }

        public string RenderLayer { get; set; }


        protected void UpdateMaterialParameters(Material material, float Height)
        {
            if (material != null)
            {
                // Log base 2 of the source height over 895: 1790 rows give 1, 895 give 0, and
                // about 447 give -1.
                float baseBlur = (float)Math.Log((float)Height / 895) / (float)Math.Log(2);
                float amount = BlurAmount * mCurrentBlur;
                // Below 1, the height term is scaled by the amount so the radius reaches 0 with
                // the blur. Example with BlurAmount 6 at 1790 rows: level 0.5 gives amount 3 and
                // radius 4; level 0.1 gives amount 0.6 and radius 1.2.
                float blurRadius = amount + ((amount < 1) ? (baseBlur * amount) : baseBlur);
                // The tint moves from white to DimmingColor as the blur level rises.
                material.GetParameter("BGDimming").SetValue(Vector3.Lerp(Vector3.One, mDimmingColor.ToVector3(), mCurrentBlur));
                material.GetParameter("BlurAmount").SetValue(blurRadius);
            }
        }

        /// <summary>
        /// Smallest power of two not below v: 1080 becomes 2048, 1024 stays 1024, and values up to
        /// 1 give 1.
        /// </summary>
        private Int32 RoundUp2powerOfTwo(Int32 v)
        {
            Int32 n = 1;
            while (n < v) n <<= 1;
            return n;
        }

        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            if (mScreenBlurEffect == null) mScreenBlurEffect = Material.FromFile("PostProcess/ScreenBlur.bdae", "");
            if (mPassthrough == null) mPassthrough = Material.FromFile("PostProcess/PassThrough.bdae", "");

            // Advances by frame time, so the fade takes the same number of seconds at any frame
            // rate.
            mBlurCounter += this.World.DeltaTime.Seconds;
            // Fading in follows 1 - (r - 1)^2, rising fast and easing into 1; fading out follows 1
            // - r^2, falling from 1 to 0. At r = 0.5 both give 0.75.
            if (mBlurActive) mCurrentBlur = 1 - (float)Math.Pow(BlurRatio - 1, 2);
            else mCurrentBlur = 1 - (float)Math.Pow(BlurRatio, 2);

            UpdateMaterialParameters(mScreenBlurEffect, source.ColorTexture.Height);

            // if higher resolution, dispose of currently generated blur
            if (mblurTexture == null || source.Width > mblurTexture.Width || source.Height > mblurTexture.Height)
            {
                if (mblurTexture != null)
                {
                    mblurTexture.Dispose();
                    mblurTexture = null;
                }
                // Power-of-two sizes let the texture hold a full mipmap chain, and it is only ever
                // replaced by a larger one, so a smaller source reuses it.
                mblurTexture = new RenderTarget(RoundUp2powerOfTwo(source.ColorTexture.Width), RoundUp2powerOfTwo(source.ColorTexture.Height),
                    source.ColorTexture.Format, DepthFormat.DepthComponent16, RenderTargetOptions.NoBackBuffer);
                mblurTexture.ColorTexture.Filter = TextureFilter.MinMagLinearContinueMipWrap;
            }


            if (mblurTexture != null)
            {
                mblurTexture.BlitTexture(source.ColorTexture, mPassthrough, BlitTextureOptions.DepthClear);

                // Mipmaps are rebuilt from each new copy before the blur pass draws from it.
                mblurTexture.ColorTexture.GenerateMipMaps();

                // Non-screen targets are blitted with ResetRenderTarget, the screen without it.
                target.BlitTexture(mblurTexture.ColorTexture, mScreenBlurEffect, target.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.ResetRenderTarget);
            }
            // Once the duration has passed, this branch runs on every frame until the effect is
            // switched off.
            if (mBlurCounter >= CurrentBlurTime) 
            {
                if (mBlurActive)
                {
                    if (mReturnStaticTexture)
                    {
                        // Unlike the blur texture, this target matches the source size exactly and
                        // is rebuilt on any size change.
                        if (mblurFinal == null || source.Width != mblurFinal.Width || source.Height != mblurFinal.Height)
                        {
                            if (mblurFinal != null)
                            {
                                mblurFinal.Dispose();
                                mblurFinal = null;
                            }
                            mblurFinal = new RenderTarget(source.Width, source.Height, source.ColorTexture.Format, DepthFormat.DepthComponent16, RenderTargetOptions.None);
                        }

                        mblurFinal.BlitTexture(mblurTexture.ColorTexture, mScreenBlurEffect, target.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.ResetRenderTarget);
                        
                        // Issue: Blur finished
                        if (OnBlurComplete != null)
                        {
                            OnBlurComplete(mblurFinal.ColorTexture);
                        }
                        // Switching off here means the static texture is produced once, until the
                        // next ToggleBlur.
                        PostProcessEnabled = false;
                    }
                    else
                    {
                        if (OnBlurComplete != null)
                        {
                            // Live blur stays enabled, so handlers get null on every frame after
                            // the fade in ends.
                            OnBlurComplete(null);
                        }
                    }
                }
                else
                {
                    if (OnBlurOutComplete != null)
                    {
                        OnBlurOutComplete();
                    }
                    PostProcessEnabled = false;
                    // Also frees both materials; PostProcess reloads them on its next call.
                    Dispose();
                }
            }
        }

        public void Dispose()
        {
            // Each resource is nulled after disposal, so calling Dispose again does nothing.
            if (this.mScreenBlurEffect != null)
            {
                this.mScreenBlurEffect.Dispose();
                this.mScreenBlurEffect = null;
            }

            if (this.mPassthrough != null)
            {
                this.mPassthrough.Dispose();
                this.mPassthrough = null;
            }

            if (this.mblurTexture != null)
            {
                this.mblurTexture.Dispose();
                this.mblurTexture = null;
            }
            if (this.mblurFinal != null)
            {
                this.mblurFinal.Dispose();
                this.mblurFinal = null;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            mScreenBlurEffect.DataChanged += new Action(MScreenBlurEffect_DataChanged);
        }

        void MScreenBlurEffect_DataChanged()
        {
            mScreenBlurEffect.Dispose();

            // Reloads with the current technique name and attaches this handler to the new
            // material.
            mScreenBlurEffect = Material.FromFile("PostProcess/ScreenBlur.bdae", TechniqueName);
            mScreenBlurEffect.DataChanged += new Action(MScreenBlurEffect_DataChanged);
        }

        protected override void OnDestroy()
        {
            Dispose();
            base.OnDestroy();
        }

        public override void OnDeactivate()
        {
            // to free memory
            Dispose();
        }
    }
}
