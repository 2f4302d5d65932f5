/*
 * Installs DLC assets by name and returns a task that completes with the installed asset, or with
 * null when the install is refused or cancelled. LoadDLCResource returns early for bad input, an
 * uninitialized asset manager or an already installed asset. It joins an install already in
 * progress, and otherwise calls RunInstallation, which records the install and puts off starting
 * it until ConnectivityChecker allows. OnAssetInstalled matches a finished install to its record,
 * removes the record and settles the task. A failed install starts again with the same completion
 * source. DLCInstallationInfo keeps the asset, installation and completion source together and
 * sends elapsed times to tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Game.Components.UI;
using Ixtarex.Util;
using Manhattan;

namespace Game
{
    public class DLCDownloadHandler : IDLCInstaller
    {
        /// <summary>
        /// Holds the installs that are queued or running, and DLCDownloadHandlerWithPreloads waits
        /// on these tasks before it preloads.
        /// </summary>
        public IReadOnlyList<DLCInstallationInfo> CurrentInstallations => mDLCInstallationInfos;

        private readonly Manhattan.AssetManager mAssetManager;
        private readonly ConnectivityChecker mConnectivityChecker;

        private readonly DownloadBarHudController mDownloadBarHud = new DownloadBarHudController();
        private readonly List<DLCInstallationInfo> mDLCInstallationInfos = new List<DLCInstallationInfo>();

        public DLCDownloadHandler(Manhattan.AssetManager assetManager, ConnectivityChecker connectivityChecker)
        {
            mAssetManager = assetManager ?? throw new ArgumentNullException();
            mConnectivityChecker = connectivityChecker ?? throw new ArgumentNullException();
        }

        public Task<Asset> LoadDLCResource(string resource)
        {
            if (string.IsNullOrEmpty(resource))
            {
                LogUtils.Error("DLC resource name is empty or null");
                return Task.FromResult((Asset)null);
            }

            if (!mAssetManager.IsInitialized())
            {
                LogUtils.Error("Cannot download DLC - asset manager is not initialized.");
                return Task.FromResult((Asset)null);
            }
            
            Asset requestedAsset = mAssetManager.GetAssetByName(resource);
        
            // The comparison with true treats a null asset as not installed, so an unknown name
            // goes on past this check.
            if (requestedAsset?.IsInstalled == true)
            {
                return Task.FromResult(requestedAsset);
            }
                
            // Assets are matched by reference, so a second request for an asset already queued
            // gets the first request's task and both callers see the same result.
            DLCInstallationInfo installInfo = mDLCInstallationInfos.Find(i => i.Asset == requestedAsset);
            if (installInfo != null)
            {
                return installInfo.TaskCompletionSource.Task;
            }

            return RunInstallation(requestedAsset, new TaskCompletionSource<Asset>());
        }

        private Task<Asset> RunInstallation(Asset requestedAsset, TaskCompletionSource<Asset> taskCompletionSource)
        {
            // The predicate limits the install to the requested asset. The strategy receives this
            // handler so that download and post-process errors come back through the IDLCInstaller
            // methods.
            var installation = mAssetManager.CreateInstallation(SchedulingPolicy.PushBack,
                asset => asset == requestedAsset, new DLCInstallationStrategy(this));

            installation.OnFinished += OnAssetInstalled;
            var installationInfo = new DLCInstallationInfo(requestedAsset, installation, taskCompletionSource);
            // The record is added before the connectivity wait, so requests made during the wait
            // join it instead of creating a second install.
            mDLCInstallationInfos.Add(installationInfo);
        
            // This can run at once or later, when the checker flushes its queue; the HUD set up
            // here is hidden again in OnAssetInstalled.
            mConnectivityChecker.RunWhenConnected(() =>
                {
                    mDownloadBarHud.OnInit();
                    mDownloadBarHud.UpdateDownload(requestedAsset.SizeInBytes);                    
                    Result result = installationInfo.Start();
                    // A start that fails right away is dropped from the list; its task completes
                    // with null.
                    if (!result.IsSucceeded)
                    {
                        mDLCInstallationInfos.Remove(installationInfo);
                        installationInfo.TaskCompletionSource.TrySetResult(null);
                    }
                    DLCUtils.LogIfError(result);
                }
                
            );

            // The task is settled only by OnAssetInstalled or by the failed-start branch above.
            return installationInfo.TaskCompletionSource.Task;
        }
        
        private void OnAssetInstalled(object sender, Installation.FinishedEventData eventData)
        {
            //Hide download UI
            mDownloadBarHud.OnDestroy();

            // Since scheduling policy is set to sequential, only one asset should be downloaded
            LogUtils.Assert(eventData.Context.Count() == 1, "There should be only one asset downloaded!");
            // The install's predicate matches one asset, so the first item of the context is the
            // one asset this install was for.
            var asset = eventData.Context.FirstOrDefault();
            if (asset != null)
            {
                DLCInstallationInfo installInfo = mDLCInstallationInfos.Find(i => i.Asset == asset);
                if (installInfo != null)
                {
                    mDLCInstallationInfos.Remove(installInfo);

                    if(eventData.IsFailed)
                    {
                        LogUtils.Error(string.Format(
                            "DLC ({0}) failed. Result Source: {1}, code: {2} and Description: {3}",
                            asset.Name, eventData.Result.Source, eventData.Result.Code, eventData.Result.Description));

                        // On failure the interruption is tracked, and then RunInstallation is
                        // called with the same completion source. The caller's task stays pending
                        // while a new record retries the download, again gated by connectivity.
                        installInfo.Finish(TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_TIME_TO_DOWNLOAD_ADDITIONAL_DATA_DLC_INTERRUPTED);
                        RunInstallation(asset, installInfo.TaskCompletionSource);
                    }
                    else if(eventData.IsCancelled)
                    {
                        LogUtils.Info(string.Format(
                            "DLC ({0}) was cancelled, reason = {1}", asset.Name, eventData.CancellationReason));
                        installInfo.Finish(TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_TIME_TO_DOWNLOAD_ADDITIONAL_DATA_DLC_INTERRUPTED);
                        // A cancelled install completes the caller's task with null rather than
                        // with an exception.
                        installInfo.TaskCompletionSource.SetResult(null);
                    }
                    else if(eventData.IsSucceeded)
                    {
                        LogUtils.Info("DLC (" + asset.Name + ") succeeded!");
		                installInfo.Finish(TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_TIME_TO_DOWNLOAD_ADDITIONAL_DATA_DLC_SUCCESSFUL);
                        installInfo.TaskCompletionSource.SetResult(asset);
                    }
                }
                else
                {
                    LogUtils.Error("Cound not obtain completion source for asset $"+asset.Name);
                }
            }
        }
        
        /// <summary>
        /// Both error callbacks only log, and the outcome still reaches the caller through
        /// OnAssetInstalled.
        /// </summary>
        void IDLCInstaller.OnAssetDownloadError(Asset asset, Result result)
        {
            DLCUtils.LogIfError(result);
        }
        void IDLCInstaller.OnAssetPostProcessError(Asset asset, Result result)
        {
            DLCUtils.LogIfError(result);
        }
    }
    
    /// <summary>
    /// All three constructor arguments are required, and a null one throws ArgumentNullException.
    /// </summary>
    public class DLCInstallationInfo
    {
        public Asset Asset { get; private set; }
        public Installation Installation { get; private set; }
        public TaskCompletionSource<Asset> TaskCompletionSource { get; private set; }

        /// <summary>
        /// Both times come from the server time manager; Finish measures from the start time, and
        /// Resume measures from the pause time.
        /// </summary>
        private DateTime mStartTime;
        private DateTime mPauseTime;
        public DLCInstallationInfo(Asset asset, Installation installation, TaskCompletionSource<Asset> taskCompletionSource)
        {
            Asset = asset ?? throw new ArgumentNullException();
            Installation = installation ?? throw new ArgumentNullException();
            TaskCompletionSource = taskCompletionSource ?? throw new ArgumentNullException();
        }

        public Result Start()
        {
            mStartTime = ServerTimeManager.GetInstance().GetCurrentTime();
            return Installation.Start();
        }
        public Result Pause()
        {
            mPauseTime = ServerTimeManager.GetInstance().GetCurrentTime();
            return Installation.Pause();
        }
        public Result Resume()
        {
            // Reports whole seconds paused, e.g. a Pause 42.7 seconds before this call reports 42
            // because the cast truncates.
            TrackingEventHelper.CreateLoadingTimesEvent(
                TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_TIME_TO_DOWNLOAD_ADDITIONAL_DATA_DLC_RESUMED,
                (int)ServerTimeManager.GetInstance().GetCurrentTime().Subtract(mPauseTime).TotalSeconds);
            
            return Installation.Resume();
        }
        /// <summary>
        /// Reports the truncated seconds since Start, e.g. 90.9 seconds gives 90; it is called once
        /// per finished attempt with a success or an interrupted action.
        /// </summary>
        public void Finish(TRACKING_ACTION_NAME action)
        {
            TrackingEventHelper.CreateLoadingTimesEvent(
                action,
                (int)ServerTimeManager.GetInstance().GetCurrentTime().Subtract(mStartTime).TotalSeconds);
        }
    }
}
