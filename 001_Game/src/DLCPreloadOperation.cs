/*
 * Starts background downloads for a fixed, non-empty set of DLC assets and raises OnFinished once
 * every one has completed. While other code reports that it is loading assets on its own, the
 * in-flight preload installations are paused, except the one matching the externally loaded asset,
 * which is resumed. They all resume when each begin call has been matched by an end call. Start
 * must be called first, and the begin/end calls are expected in balanced pairs.
 */
using Common;
using Manhattan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
    public class DLCPreloadOperation
    {
        private readonly DLCDownloadHandler mDownloadHandler;

        private readonly string[] mAssetsToPreload;
        /// <summary>
        /// Names that currently have a running preload task. This list also filters the handler's
        /// installations in PreloadInstallations.
        /// </summary>
        private readonly List<string> mAssetsInProgress = new List<string>();
        /// <summary>
        /// Starts as a copy of the input; each completed load removes one entry, and OnFinished
        /// fires when it becomes empty.
        /// </summary>
        private readonly List<string> mAssetsLeftToPreload;
        /// <summary>
        /// Nesting depth of external loads: preloads are paused on the 0→1 step and resumed on the
        /// 1→0 step.
        /// </summary>
        private int mSuspendCount = 0;
        private bool mHasStarted = false;

        /// <summary>
        /// Rebuilt from the handler on every access, so installations not yet listed by the
        /// handler, or already gone from it, are not paused or resumed.
        /// </summary>
        private DLCInstallationInfo[] PreloadInstallations => mDownloadHandler.CurrentInstallations.Where(i => mAssetsInProgress.Contains(i.Asset.Name)).ToArray();

        public event EventHandler OnFinished;

        public DLCPreloadOperation(DLCDownloadHandler downloadHandler, string[] assetsToPreload)
        {
            mDownloadHandler = downloadHandler ?? throw new ArgumentNullException();
            mAssetsToPreload = assetsToPreload ?? throw new ArgumentNullException();
            // OnFinished fires only after a load completes, so an empty set could never finish.
            if (!mAssetsToPreload.Any()) throw new ArgumentException("Assets array should not be empty");
            mAssetsLeftToPreload = assetsToPreload.ToList();
        }                

        public bool Start()
        {
            mHasStarted = true;
            // Returns true only if LoadAsset started a new preload task for the names; it returns
            // false for a name already in progress.
            return mAssetsToPreload.Select(LoadAsset).All(b => b);            
        }

        public void OnBeganLoadingAssetExternal(string asset)
        {
            LogUtils.Assert(mHasStarted, "Operation wasn't started yet");
            if (mHasStarted)
            {
                // Null when the externally loaded asset is not one of this operation's active
                // preloads.
                var preloadInstallation = PreloadInstallations.FirstOrDefault(i => i.Asset.Name == asset);
                if (preloadInstallation != null && preloadInstallation.Installation.IsPaused)
                {
                    var result = preloadInstallation.Resume();
                    DLCUtils.LogIfError(result);
                }
                // Only the outermost begin pauses the others. Nested begins still resume their own
                // asset.
                if (++mSuspendCount == 1)
                {
                    PreloadInstallations .Where(i => i != preloadInstallation)
                                         .Select(i => i.Pause())
                                         .ForEach(r => DLCUtils.LogIfError(r));
                }
            }
        }               

        public void OnEndedLoadingAssetExternal(string asset)
        {
            LogUtils.Assert(mHasStarted, "Operation wasn't started yet");

            if (mHasStarted)
            {
                // Guards against more end calls than begin calls, keeping the count from going
                // below zero.
                if (mSuspendCount != 0)
                {
                    if (--mSuspendCount == 0)
                    {
                        // Resumes every current preload installation, including any that were not
                        // paused.
                        PreloadInstallations .Select(i => i.Resume())
                                             .ForEach(r => DLCUtils.LogIfError(r));
                    }
                }
                else
                {
                    LogUtils.Error("OnBeganLoadingAssetExternal called less times than OnEndedLoadingAssetExternal");
                }
            }
        }

        private bool LoadAsset(string asset)
        {
            if (!mAssetsInProgress.Contains(asset))
            {
                mAssetsInProgress.Add(asset);
                // The lines after the await run only once LoadDLCResource's task completes. If
                // that task faults, they are skipped and the asset stays counted as in progress.
                async Task PreloadAsset()
                {
                    await mDownloadHandler.LoadDLCResource(asset);
                    mAssetsInProgress.Remove(asset);
                    mAssetsLeftToPreload.Remove(asset);
                    // The last asset to finish, in whatever order, raises OnFinished from its
                    // continuation.
                    if (!mAssetsLeftToPreload.Any())
                    {
                        LogUtils.Assert(!mAssetsInProgress.Any(), "A preload for some assets is still in progress");
                        OnFinished?.Invoke(this, EventArgs.Empty);
                    }
                }
                // The task is not awaited, so Start returns before any download completes.
                Ixtarex.Util.MoreAsync.FireAndForgetTask(PreloadAsset());
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
