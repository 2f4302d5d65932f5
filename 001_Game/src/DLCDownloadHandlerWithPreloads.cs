/*
 * Wraps DLCDownloadHandler and adds one background preload at a time, which installs packs needed
 * by the player's unlocked content. Loads requested while a preload runs are reported to it when
 * they start and when they end. RunPreload waits until no install is in progress, works out which
 * assets are missing and starts a DLCPreloadOperation. The field is cleared when that operation
 * finishes, so a later RunPreload can start another one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Util;
using Manhattan;

namespace Game
{
    public class DLCDownloadHandlerWithPreloads
    {
        private readonly DLCDownloadHandler mDownloadHandler;
        private readonly Manhattan.AssetManager mAssetManager;
        private DLCPreloadOperation mPreloadOperation;

        public DLCDownloadHandlerWithPreloads(Manhattan.AssetManager assetManager, ConnectivityChecker connectivityChecker)
        {
            mAssetManager = assetManager;
            mDownloadHandler = new DLCDownloadHandler(assetManager, connectivityChecker);
        }

        public Task<Asset> LoadDLCResource(string resource)
        {
            // The end notice below is sent only if a preload was running at the time of this call.
            mPreloadOperation?.OnBeganLoadingAssetExternal(resource);
            var task = mDownloadHandler.LoadDLCResource(resource);

            async Task NotifyWhenLoaded()
            {
                await task;
                mPreloadOperation.OnEndedLoadingAssetExternal(resource);
            }

            if (mPreloadOperation != null)
            {
                MoreAsync.FireAndForgetTask(NotifyWhenLoaded());
            }

            return task;
        }

        public bool RunPreload(DLCPacksContents packsContents)
        {
            // Returns false only when an operation is already running. Calls made while an earlier
            // call is still waiting for downloads return true and wait too.
            if (mPreloadOperation != null)
                return false;

            async Task Preload()
            {
                // Wait for all pending downloads to finish
                while (mDownloadHandler.CurrentInstallations.Any())
                {
                    // The wait loops because the list can gain entries during the wait, such as
                    // retries of failed installs.
                    await Task.WhenAll(mDownloadHandler.CurrentInstallations.Select(i => i.TaskCompletionSource.Task));
                }
                
                // If the preload operation is not (already) running, run it now
                if (mPreloadOperation == null)
                {
                    var preloadCalculator = new DLCPreloadCalculator(mAssetManager, packsContents);
                    string[] assetsToPreload = preloadCalculator.CalculateAssetsToPreload();
                    // When nothing is missing, no operation is created and the field stays null,
                    // so RunPreload can run again.
                    if (assetsToPreload.Any())
                    {
                        mPreloadOperation = new DLCPreloadOperation(mDownloadHandler, assetsToPreload);
                        mPreloadOperation.OnFinished += OnPreloadOperationFinished;
                        mPreloadOperation.Start();
                    }
                }
            }

            MoreAsync.FireAndForgetTask(Preload());
            return true;
        }

        private void OnPreloadOperationFinished(object sender, EventArgs e)
        {
            mPreloadOperation = null;
        }
    }
}
