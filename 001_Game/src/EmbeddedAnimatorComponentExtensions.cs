/*
 * Switches an embedded animator to the clip with the given name by looking up its index first; an
 * unknown name gives a negative index, logs a warning and leaves the current clip unchanged.
 */
using Common;
using Ixtarex.Engine;

namespace Game
{
    public static class EmbeddedAnimatorComponentExtensions
    {
        public static void SetCurrentClip(this EmbeddedAnimatorComponent animator, string animationName)
        {
            int clipIndex = animator.GetClipIndex(animationName);

            if (clipIndex < 0)
            {
                LogUtils.Warning($"{animator.GameObject.Name} doesn't have any animation named: {animationName}.");
                return;
            }

            animator.CurrentClip = clipIndex;
        }
    }
}
