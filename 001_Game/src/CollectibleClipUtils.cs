/*
 * Replaces a placeholder's content with a CollectibleClip sized to fit it. The size is picked from
 * the placeholder's width and a new clip is built, optionally with an amount label. Then any clip
 * swapped in earlier is removed by name, the remaining children are made transparent, and the new
 * clip is added.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using static Game.CollectibleClip;

namespace Game
{
    public class CollectibleClipUtils
    {
        public static void SwapCollectibleClip(DisplayObjectContainer placeholder, string storeId)
        {
            ClipSize size = GetClipSizeFromContainer(placeholder);
            CollectibleClip newClip = new CollectibleClip(storeId, size);
            SwapCollectibleInPlaceholder(placeholder, newClip);
        }

        public static void SwapCollectibleClipWithAmount(DisplayObjectContainer placeholder, string storeId,
            int amount, int total = 0, bool highlight = false)
        {
            ClipSize size = GetClipSizeFromContainer(placeholder);
            CollectibleClip newClip = new CollectibleClip(storeId, size);
            newClip.AddAmount(amount, total, highlight);
            SwapCollectibleInPlaceholder(placeholder, newClip);
        }

        public static void SwapCollectibleClipWithAmount(DisplayObjectContainer placeholder, string storeId,
            string amountText, bool highlight = false)
        {
            ClipSize size = GetClipSizeFromContainer(placeholder);
            CollectibleClip newClip = new CollectibleClip(storeId, size);
            newClip.AddAmount(amountText, highlight);
            SwapCollectibleInPlaceholder(placeholder, newClip);
        }

        private static void SwapCollectibleInPlaceholder(DisplayObjectContainer placeholder, CollectibleClip clip)
        {
            // The new clip is added only after the other children are hidden, so it keeps full
            // opacity while the placeholder's own art disappears.
            ClearCollectibleInPlaceholder(placeholder);
            placeholder.Children.ForEach((x) => x.Alpha = 0);
            placeholder.AddChild(clip);
        }

        public static void ClearCollectibleInPlaceholder(DisplayObjectContainer placeholder)
        {
            // Acts only when a child with the clip's name exists; otherwise the placeholder is
            // left unchanged.
            if (placeholder.GetChildByName(CollectibleClip.kClipName) != null)
            {
                placeholder.RemoveChild(placeholder.GetChildByName(CollectibleClip.kClipName));
            }
        }

        public static ClipSize GetClipSizeFromContainer(DisplayObjectContainer placeholder)
        {
            // Picks the size whose backer width is nearest the placeholder width, with ties going
            // to the smaller size. For width 100, large is 20 away, medium 11 and small 20, so
            // Medium wins; width 104.5 ties large and medium at 15.5 and also gives Medium.
            float deltaLarge = GameMath.Abs(placeholder.Width - CollectibleClip.kLargeBackerSize);
            float deltaMed = GameMath.Abs(placeholder.Width - CollectibleClip.kMedBackerSize);
            float deltaSmall = GameMath.Abs(placeholder.Width - kSmallBackerSize);

            if (deltaLarge < deltaMed)
            {
                return ClipSize.Large;
            }
            else if (deltaMed < deltaSmall)
            {
                return ClipSize.Medium;
            }

            return ClipSize.Small;
        }
    }
}
