/*
 * Shows a download bar in the bottom-right corner with a title, animated dots and a size text.
 * Every size is scaled by a unit chosen from the total size: GB above 1024^3 bytes, MB above
 * 1024^2, otherwise KB. The downloaded amount uses the same divisor, so both numbers share one
 * unit. OnInit spawns the view and registers it in the topmost render list, and any later topmost
 * addition makes it remove and re-add itself. OnDestroy reverses this before despawning.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.DLCHud;
using UserInterface;
using Common;
using Game.Localization;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfDownloadBarHudView))]
    public class DownloadBarHudController : HudController
    {
        private SwfDownloadBarHudView mView;
        /// <summary>
        /// Binary multiples: 1024, 1,048,576 and 1,073,741,824 bytes.
        /// </summary>
        private const long kBytesInKB = 1024;
        private const long kBytesInMB = kBytesInKB * kBytesInKB;
        private const long kBytesInGB = kBytesInMB * kBytesInKB;

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfDownloadBarHudView;
            mView.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.RIGHT, 0);
            mView.Anchor(Ixtarex.Engine.UI.Layout.VerticalAnchor.BOTTOM, 0);
            mView.MouseEnabled = false;

            mView.TitleTF.SetText(ENTRY.DLC_DOWNLOADING);

            // The dots are placed 4 units to the right of the end of the title text.
            mView.Dots.X = mView.TitleTF.X + mView.TitleTF.TextWidth + 4;
            mView.GotoAndPlay(0);
            mView.Dots.GotoAndPlay(0);
        }

        public void UpdateDownload(float downloadedBytes, float toDownloadBytes)
        {
            
            // Example: a total of 5,242,880 bytes exceeds 1,048,576, so the divisor is MB;
            // 2,621,440 downloaded bytes gives "2.50", and the text becomes "(2.50/5.00MB)".
            long divFactor = GetFileSizeDivisor(toDownloadBytes);
            string downloadedString = (downloadedBytes / divFactor).ToString("0.00");
            string fileUnit = GetFileSizeUnitText(toDownloadBytes);

            mView.DownloadedTF.SetText("({0}/{1})", downloadedString, fileUnit);
        }

        public void UpdateDownload(float toDownloadBytes)
        {
            string fileUnit = GetFileSizeUnitText(toDownloadBytes);

            mView.DownloadedTF.SetText("({0})", fileUnit);
        }

        private long GetFileSizeDivisor(float downloadSizeBytes)
        {
            // The comparisons are strict, so exactly 1,048,576 bytes stays in KB and shows as
            // "1024.00KB".
            if (downloadSizeBytes > kBytesInGB)
                return kBytesInGB;
            else if (downloadSizeBytes > kBytesInMB)
                return kBytesInMB;

            return kBytesInKB;
        }
        private string GetFileSizeUnitText(float downloadSizeBytes)
        {
            var loc = GameApplication.Instance.World.GetLocalization();
            long divFactor = GetFileSizeDivisor(downloadSizeBytes);
            // The unit label comes from the divisor, which keeps label and scaling in step.
            string unit = (divFactor >= kBytesInGB) ? "GB" : (divFactor >= kBytesInMB) ? "MB" : "KB";

            return loc.FormatString("{0}{1}", (downloadSizeBytes / divFactor).ToString("0.00"), unit);
        }

        /// <summary>
        /// Looked up on every access; it is null when there is no World or no such component, which
        /// is why each use checks it.
        /// </summary>
        private LegoSWFComponent mRootComponent => GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
        private void OnTopLayerAdded(DisplayObject objectAdded)
        {
            // If its own re-add is reported here, this return stops it from re-adding itself again
            // in a loop.
            if (objectAdded == mView)
                return;

            mRootComponent?.RemoveFromTopmostRenderList(mView);
            mRootComponent?.AddToTopmostRenderList(mView);
        }
        public void OnInit()
        {
            Spawn();
            if (mRootComponent != null)
            {
                mRootComponent.AddToTopmostRenderList(mView);
                mRootComponent.SubscribeAddToTopMost(OnTopLayerAdded);
            }
        }

        public void OnDestroy()
        {
            if (mRootComponent != null)
            {
                // Unsubscribes before removal, so the removal and any later additions no longer
                // reach OnTopLayerAdded.
                mRootComponent.UnsubscribeAddToTopMost();
                mRootComponent.RemoveFromTopmostRenderList(mView);
            }
            Despawn();
        }
    }
}
