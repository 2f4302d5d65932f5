/*
 * Converts screen pixel positions into world-space rays or directions for a camera, using the size
 * of the screen render target at the moment of the call.
 */
using Ixtarex.Engine;

namespace Common {
    public static class CameraComponentExtension {
        /// <summary>
        /// Supplies the current screen render target's width and height as the viewport size to the
        /// engine's own two-argument ScreenToWorld.
        /// </summary>
        public static Line3 ScreenToWorld(this CameraComponent camera, Vector2 screenPosition) {
            // current render target info
            RenderTarget renderTarget = RenderTarget.ScreenRenderTarget;
            float renderWidth = renderTarget.Width;
            float renderHeight = renderTarget.Height;

            return camera.ScreenToWorld(screenPosition, new Vector2(renderWidth, renderHeight));
        }

        /// <summary>
        /// Normalized Screen Space Direction
        /// </summary>
        public static Vector3 ScreenToWorldDir(this CameraComponent camera, Vector2 screenPosition) {

            // Maps pixels to the range 0 to 1 and then to -1 to 1. For example, the centre pixel
            // (W/2, H/2) becomes (0.5, 0.5) and then (0, 0).
            Vector2 nScreenPosition = screenPosition / new Vector2(RenderTarget.ScreenRenderTarget.Width, RenderTarget.ScreenRenderTarget.Height);
            Vector2 p = (nScreenPosition * 2.0f) - new Vector2(1, 1);
            // normalized device coords
            Vector4 ndc = new Vector4(p.X, -p.Y, 1, 1);
            // world space coords
            Vector4 clip = camera.ViewProjectionInverse * ndc;
            // normalized
            Vector3 ray = new Vector3(clip.X / clip.W, clip.Y / clip.W, clip.Z / clip.W);
            // return normalized
            return ray.GetNormalized();
        }
    }
}
