/*
 * Fades a full-screen black sprite on the Load layer in to opaque and back out. FadeToBlack kills
 * any running tween, takes part of the duration as a start delay, and hides every root layer
 * except Load when the tween starts. When the screen is fully black, it calls the callback, raises
 * OnFadeInComplete, then FadeOutOfBlack restores the layers and fades back out. Cleanup then hides
 * the sprite and clears mTween, which is also what IsFadePlaying reads.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using gs = Ixtarex.Engine;


namespace Game.Components.UI
{
    [gs.ComponentAttribute("Game State/Controller/FadeToBlackControllerComponent", false)]
    public class FadeToBlackControllerComponent : gs.Component
    {
        public static FadeToBlackControllerComponent Instance
        {
            get
            {
                return GameApplication.Instance?.World.GetActiveComponent<FadeToBlackControllerComponent>();
            }
        }
        public event System.Action OnFadeInComplete = null;

        /// <summary>
        /// False once Cleanup has set mTween to null, so it is true only during the fade in and the
        /// fade out.
        /// </summary>
        public bool IsFadePlaying { get { return mTween != null ? !mTween.IsComplete : false; } }


        Sprite mFadeClip = null;
        TweenLite mTween = null;

        public void FadeToBlack(System.Action cb = null, int durationMS = 500, float delayPercent = 0f)
        {
            // The sprite is generated here if OnStart has not created it yet.
            if (mFadeClip == null)  mFadeClip = GenerateFade();

            mTween?.Kill();
            // Any running fade is killed and the alpha reset, so a new call always starts again
            // from transparent.
            mFadeClip.Alpha = 0f;
            mFadeClip.Visible = true;

            // The delay is a clamped fraction of the total: 500 ms with 0.2 gives a 100 ms delay
            // and a 400 ms fade, and that shorter 400 is also used for the fade out.
            int delayMS = (int)(gs.GameMath.Clamp01(delayPercent) * durationMS);
            durationMS = gs.GameMath.Max(durationMS - delayMS, 0);

            mTween = TweenLite.To(target: mFadeClip,
                duration: durationMS,
                vars: new TweenLiteArgs
                {
                    Alpha = 1f,
                    Delay = delayMS,

                    OnStart = (ITween tween, object obj) =>
                    {
                        //enforce that only black clip is shown
                        UIRootNode.Instance?.Children.ForEach(c => c.Visible = c == UIRootNode.Instance.GetLayer(UILayer.Load));
                    },
                    OnComplete = (ITween tween, object obj) =>
                    {
                        // The callback and the event run while the screen is fully black, before
                        // the fade out begins.
                        cb?.Invoke();
                        OnFadeInComplete?.Invoke();
                        FadeOutOfBlack(durationMS);
                    }
                }
             );
        }

        void FadeOutOfBlack(int durationMS)
        {
            // All layers are made visible again before fading back, so content shows through as
            // the black clears.
            UIRootNode.Instance?.Children.ForEach(c => c.Visible = true);

            mTween?.Kill();
            mFadeClip.Alpha = 1f;

            mTween = TweenLite.To(target: mFadeClip,
                duration: durationMS,
                vars: new TweenLiteArgs
                {
                    Delay = 200,
                    Alpha = 0f,

                    OnComplete = (ITween tween, object obj) =>
                    {
                        Cleanup();
                    }
                }
            );
        }

        void Cleanup()
        {
            mTween?.Kill();
            mTween = null;

            mFadeClip.Visible = false;
            UIRootNode.Instance?.Children.ForEach(c => c.Visible = true);
        }

        public override void OnStop()
        {
            // If the sprite is still visible on stop, a zero-length fade out is started before the
            // sprite is removed from the layer.
            if (mFadeClip.Visible) FadeOutOfBlack(0); //clip was left visible -> force complete
            UIRootNode.Instance?.RemoveFromLayer(UILayer.Load, mFadeClip);
            base.OnStop();
        }

        public override void OnStart()
        {
            mFadeClip = GenerateFade();
        }

        Sprite GenerateFade()
        {
            // Set up our sprite effect here
            Sprite s = new Sprite();
            s.Graphics.BeginFill(gs.Color32.Black);
            // The rectangle is sized to the root viewport at the time the sprite is made.
            s.Graphics.DrawRect(UIRootNode.Instance.LocalViewport);
            s.Graphics.EndFill();
            s.Alpha = 0f;
            s.Visible = false;
            UIRootNode.Instance?.AddToLayer(UILayer.Load, s);
            return s;
        }
    }
}
