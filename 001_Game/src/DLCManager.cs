/*
 * Global component that wraps an AssetManager to download, install and mount DLC packs, then loads
 * files and game objects from them. Initialize configures the manager once and returns a task that
 * completes when setup finishes or fails; the result is always null, so it signals only
 * completion. After the manager reports a table of contents, installed packs are mounted and the
 * "dlcfilemap" pack is loaded. Its file map is read into mPacksContents, which every file-to-pack
 * lookup depends on. OnUpdate pumps the asset manager and connectivity checker each frame; after a
 * free-space check, FinalizeInitialization completes the task and starts preloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using Manhattan;


namespace Game
{
    [Component("Game/Manager/DLCManager", false)]
    public class DLCManager : GameComponent, IAssetManagerObserver
    {
        /// <summary>
        /// Pack holding the file map; initialization waits on it.
        /// </summary>
        private const string kDlcFileMapPack = "dlcfilemap";
        /// <summary>
        /// File read from the mounted file map pack to learn which files each pack holds.
        /// </summary>
        private const string kDlcFileMapFile = "dlcFileMap.json";
        /// <summary>
        /// Pack loaded after profile initialization when the file map lists it.
        /// </summary>
        public const string kLocOVerridePack = "locoverride";
        private const uint kNumOfDownloadThreads = 5;
        private const uint kNumOfDecompressionThreads = 2;

        public static DLCManager Instance
        {
            // Fetched from the world's global components on every access.
            get { return GameApplication.Instance.World.GetGlobalComponent<DLCManager>(); }
        }


        /// <summary>
        /// Set from the version passed to the initialization and update callbacks.
        /// </summary>
        public uint BundleVersion { get; private set; }


        protected override void OnCreate()
        {
            base.OnCreate();
            // The strategy gets this instance; mConnectivityChecker is already set by its field
            // initializer when passed here.
            mAssetManager = new AssetManager(new DLCAssetManagerStrategy(this));
            mDownloadHandler = new DLCDownloadHandlerWithPreloads(mAssetManager, mConnectivityChecker);
        }

        protected override void OnDestroy()
        {
            mAssetManager.Dispose();
            mAssetManager = null;
        }

        public override void OnUpdate()
        {
            mAssetManager.Update();
            mConnectivityChecker.Update();
        }

        public Task Initialize(string pandoraURL)
        {
            // Later calls return the same task and ignore their pandoraURL.
            if (mIsInit) {
                return mInitializedTaskCompletionSource.Task;
            }
            mIsInit = true;

            lannelia.GameConfig gameConfig = global::OizysManager.Instance.CreationSettings.GetGameConfig();
            ThreadPoolConfiguration threadPoolConfiguration = new ThreadPoolConfiguration(new ThreadPool(kNumOfDownloadThreads, ThreadPriority.Normal), new ThreadPool(kNumOfDecompressionThreads, ThreadPriority.Low));

            string profile = gameConfig.DLCProfile;
            // A non-empty device-options profile overrides the profile from the game config.
            if (!string.IsNullOrEmpty(DeviceOptionsManager.GetInstance()?.DLCProfile))
            {
                profile = DeviceOptionsManager.GetInstance()?.DLCProfile;
            }

            Settings settings = new Settings
            {
                Prefix = Settings.ManhattanPrefix.MNHTN,
                TempFolder = AssetManager.GetDocumentsFolder() + "dlc/temp",
                InstallationFolder = AssetManager.GetCacheFolder() + "dlc/installed",
                Platform = GetPlatformString(gameConfig),
                GameVersion = gameConfig.Version,
                Profile = profile,
                ClientId = gameConfig.ClientID,
                DownloadConfiguration = new DownloadConfiguration(),
                DecompressionConfiguration = DecompressionConfiguration.Medium(),
                ThreadPoolConfiguration = threadPoolConfiguration,
                PandoraUrl = pandoraURL,
                IrisGetAssetAPIVersion = gameConfig.FedAPIVersion,
                IrisGetAssetUrlAPIVersion = gameConfig.FedAPIVersion,
                IsFedOnCloud = gameConfig.UseFedOnCloud
            };
            Result result = mAssetManager.Initialize(settings);
            DLCUtils.LogIfError(result);

            // A synchronous failure completes the task at once; on success it completes later
            // through the observer callbacks.
            if (result.IsFailed)
            {
                mInitializedTaskCompletionSource.TrySetResult(null);
            }
            return mInitializedTaskCompletionSource.Task;
        }

        public async Task<bool> LoadDLCFromFilePath(string filePath)
        {
            // Returns null when no pack lists the file, which includes any call made before the
            // file map is read.
            string packName = mPacksContents.FindPackWithFile(filePath);
            if (packName == null)
            {
                LogUtils.Error("Cannot resolve DLC name for resource '" + (filePath ?? "<null>") + "'");
                return false;
            }
            // Success means the download handler returned an asset, which is then mounted if
            // installed.
            return (await LoadDLCResourceAsync(packName)) != null;
        }

        public AsyncDLCLoader LoadDLCFromFilePath(string filePath, Action<string, bool> callback)
        {            
            // Returns the loader at once; loading runs in the background and reports through the
            // callback.
            AsyncDLCLoader loader = new AsyncDLCLoader(this, filePath, callback);
            async Task Load()
            {
                await loader.LoadDLC();
            }
            Load().FireAndForgetTask();
            return loader;
        }

        public async Task<bool> LoadDLCFromFilePaths(IEnumerable<string> files)
        {
            // Starts every load at once; the result is true only if all succeed, and an empty
            // sequence gives true.
            Task<bool>[] tasks = files.Select(f => LoadDLCFromFilePath(f)).ToArray();
            bool[] results = await Task.WhenAll(tasks);
            return !results.Any(r => !r);
        }

        public AsyncGameObjectLoader LoadGameObject(GameObject parent, string template, CreateOptions createOptions = 0, ISpinner spinner = null, Action<GameObject> callback = null)
        {            
            AsyncGameObjectLoader loader = new AsyncGameObjectLoader(this, parent, template, createOptions, spinner, callback);
            async Task Load()
            {
                await loader.LoadGameObject();
            }
            Load().FireAndForgetTask();
            return loader;
        }

        

        public bool IsAssetInstalled(string assetName)
        {
            Asset asset = mAssetManager.GetAssetByName(assetName);
            // Unknown assets count as not installed.
            return asset?.IsInstalled ?? false;
        }

        public bool IsFileInstalled(string filename)
        {
            // Files not listed in any pack report false.
            string assetName = mPacksContents.FindPackWithFile(filename);
            return assetName != null ? IsAssetInstalled(assetName) : false;
        }

        private async Task<Manhattan.Asset> LoadDLCResourceAsync(string resourceName)
        {
            var asset = await mDownloadHandler.LoadDLCResource(resourceName);

            if (asset != null)
            {
                MountAsset(asset);
            }
            
            return asset;
        }

        private void MountAsset(Manhattan.Asset asset)
        {
            // Only installed assets have a file to mount; others are skipped quietly.
            if (asset.IsInstalled)
            {
                GlfStream.AddZipPath(asset.InstalledFilePath);
                // Clears the existence cache for each of the pack's files, so earlier lookups that
                // missed them see the newly mounted archive.
                mPacksContents.GetPackContents(asset.Name).ForEach(f => GlfStream.InvalidateExistsCache(f));
            }
        }

        private void MountInstalledAssets()
        {
            mAssetManager.GetAssets(new AssetSelector(CommonAssetSelector.All)).ForEach(a => MountAsset(a));
        }

        public ulong GetTotalAssetsSize()
        {
            ulong totalSize = 0;
            // Sums SizeInBytes over every asset the selector returns; three assets of 10, 20 and
            // 30 bytes give 60.
            mAssetManager.GetAssets(new AssetSelector(CommonAssetSelector.All)).ForEach(a => totalSize += a.SizeInBytes);
            return totalSize;
        }
        
        private async Task OnAssetsReady()
        {
            // The file map pack is mounted first so ReadFile can find the map file by name.
            Asset filemap = await LoadDLCResourceAsync(kDlcFileMapPack);
            if (filemap != null)
            {
                DLCPacksContents.ReadingResult result = DLCPacksContents.ReadFile(kDlcFileMapFile);
                if (result.ErrorCode == DLCPacksContents.ErrorCodes.Success)
                {
                    mPacksContents = result.PacksContents;
                    // On a later table-of-contents update the task is already complete, so only
                    // the pack map is refreshed and the free-space check and preload do not run
                    // again.
                    if (!mInitializedTaskCompletionSource.Task.IsCompleted)
                    {
                        // FinalizeInitialization runs as the callback once enough space for all
                        // assets is confirmed.
                        global::OizysManager.Instance.CheckFreeSpace(FinalizeInitialization, GetTotalAssetsSize());
                    }
                }
                else
                {
                    LogUtils.Error(result.Message);
                    mInitializedTaskCompletionSource.TrySetResult(null);
                }
            }
            else
            {
                mInitializedTaskCompletionSource.TrySetResult(null);
            }
        }

        private void FinalizeInitialization()
        {
            // Initialization counts as done before the localization override and preloads, which
            // wait on profile initialization.
            mInitializedTaskCompletionSource.TrySetResult(null);
            async Task LoadAfterProfileInit()
            {
                await PlayerProfile.Instance.ProfileInitTask;
                if (mPacksContents.HasPackWithName(kLocOVerridePack))
                {
                    await mDownloadHandler.LoadDLCResource(kLocOVerridePack);
                }

                mDownloadHandler.RunPreload(mPacksContents);
            }
            LoadAfterProfileInit().FireAndForgetTask();
        }

        void IAssetManagerObserver.OnManhattanInitializationOk(uint version)
        {
            // Mounts installed packs before the file map is read so their files resolve straight
            // away.
            MountInstalledAssets();
            this.BundleVersion = version;
            // Without a file map pack, OnAssetsReady never runs.
            if (mAssetManager.GetAssetByName(kDlcFileMapPack) != null)
            {
                OnAssetsReady().FireAndForgetTask();
            }
        }

        void IAssetManagerObserver.OnSwitchedToUpdateOk(uint version)
        {
            bool hasFileMap = mAssetManager.GetAssetByName(kDlcFileMapPack) != null;
            LogUtils.Assert(hasFileMap, "New TOC doesn't contain 'dlcfilemap'");

            this.BundleVersion = version;
            ((Task)TorNetServerManager.Instance.SendDlcTocUpdated(this.BundleVersion)).FireAndForgetTask();

            if (hasFileMap)
            {
                OnAssetsReady().FireAndForgetTask();
            }
        }

        /// <summary>
        /// Logs only; the initialization task is not completed here.
        /// </summary>
        void IAssetManagerObserver.OnTocUnavailable(Manhattan.Result result)
        {
            DLCUtils.LogIfError(result);
        }

        void IAssetManagerObserver.OnInitializationError(Manhattan.Result result)
        {
            DLCUtils.LogIfError(result);
            // Completes the task so callers awaiting Initialize are not left waiting.
            mInitializedTaskCompletionSource.TrySetResult(null);
        }

        void IAssetManagerObserver.OnSwitchToUpdateError(Manhattan.Result result)
        {
            DLCUtils.LogIfError(result);
        }

        /// <summary>
        /// Returns the config's platform string unchanged.
        /// </summary>
        private string GetPlatformString(lannelia.GameConfig gameConfig)
        {
            string platformString = gameConfig.Platform;
            return platformString;
        }

        private bool mIsInit = false;
        private AssetManager mAssetManager = null;
        private DLCDownloadHandlerWithPreloads mDownloadHandler = null;
        private DLCPacksContents mPacksContents = new DLCPacksContents();
        private readonly TaskCompletionSource<object> mInitializedTaskCompletionSource = new TaskCompletionSource<object>();
        private readonly ConnectivityChecker mConnectivityChecker = new ConnectivityChecker();
    }
}
