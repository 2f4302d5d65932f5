/*
 * A game state that builds the startup loading sequence as a group of main-thread steps, added in
 * a fixed order. Each step writes a "[WAIT]" line and then an "[OK]" line to the loading screen.
 * Most steps await a readiness task or call an Init method on a shared manager. The version check
 * and the ban check can stop loading by showing a popup and then awaiting a task that nothing in
 * this class ever completes. The DLC step reads a service URL from Gaia, and it comes after the
 * step that awaits Gaia initialisation.
 */
using System.Threading.Tasks;
using System.Net;
using System.IO;
using Ixtarex.Engine;
using Common;
using Game.Components;
using lannelia;
using static OizysManager;
using UserInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Game.Components.UI;
using Game.Components.UI.Popups;

namespace Game
{
    public class SceneGameState : GameState
    {
        /// <summary>
        /// This only builds the group; it does not run it. The method is virtual, so a derived
        /// state can extend or replace the sequence.
        /// </summary>
        public virtual TaskGroup CreateLoadingTasks()
        {
            SerialTaskGroup tasks = new SerialTaskGroup();
            // The loading screen instance is read once, when the group is built, and every step
            // below uses this same reference.
            LoadingScreenControllerComponent ls = LoadingScreenControllerComponent.Instance;

            tasks.AddTaskMainThread( async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.Oisys, "[WAIT] Checking game version" );
                GaiaSystem.PandoraUpdateStatus status = GetSystem<GaiaSystem>().GetVersionUpdateStatus();

                // Either Gaia's version status or the last maintenance popup recorded by the
                // server manager triggers the block. So a popup key recorded earlier keeps
                // blocking a later load even if the status now reads fine.
                if ( status == GaiaSystem.PandoraUpdateStatus.UPDATE_REQUIRED || TorNetServerManager.Instance.LastShownMaintenancePopup == "upgrade_required" )
                {
                    DisplayVersionStatusPopup();
                    // Nothing in this class completes eternal, so this await never returns. The
                    // step, and the loading after it, stays parked while the locked popup is
                    // shown.
                    await eternal.Task;
                }
                else if(status == GaiaSystem.PandoraUpdateStatus.MAINENANCE_BLOCK || TorNetServerManager.Instance.LastShownMaintenancePopup == "maintenance_block")
                {
                    // The same key checked above is passed to the popup, so a later load also
                    // takes this branch.
                    TorNetServerManager.Instance.SpawnMaintenancePopup ( "maintenance_block" );
                    await eternal.Task;
                }
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.Oisys, "[OK] Checking game version" );
            });

            tasks.AddTaskMainThread(async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.OisysBanCheck, "[WAIT] Oizys AuthCompleteTask" );
                // The auth task is awaited first, so the Result read below is taken only after it
                // has completed.
                await Instance.AuthCompleteTask;
                if ( Instance.AuthCompleteTask.Result == GaiaSystem.ResponseCode.REQUEST_FORBIDDEN )
                {
                    // DisplayBanPopup is async void and is not awaited. The popup appears once its
                    // download finishes, while loading is already parked on eternal below.
                    DisplayBanPopup();
                    await eternal.Task;
                }
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.OisysBanCheck, "[OK] Oizys AuthCompleteTask" );
                LogUtils.Info("LoadingTasks finished: AuthCompleteTask");
            });

            tasks.AddTaskMainThread(() =>
            {
                ls.UpdateLoadingInfoText(LoadingScreenInfoType.InitLevelInfo, "[WAIT] InitLevelInfo");
                GameApplication.Instance.World.GetGameDatabase().InitLevelInfo();
                LogUtils.Info("LoadingTasks finished: InitLevelInfo");
                ls.UpdateLoadingInfoText(LoadingScreenInfoType.InitLevelInfo, "[OK] InitLevelInfo");
            } );
      
            tasks.AddTaskMainThread(async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.GaiaInit, "[WAIT] Gaia Init" );
                await Instance.GaiaInitTask;
                LogUtils.Info("LoadingTasks finished: GaiaInitTask");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.GaiaInit, "[OK] Gaia Init" );
            } );

            tasks.AddTaskMainThread( () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.TorNetInit, "[WAIT] TorNetServerManager Init" );
                TorNetServerManager.Instance.Init();
                LogUtils.Info("LoadingTasks finished: TorNetServerManager Init");

                ls.UpdateLoadingInfoText( LoadingScreenInfoType.TorNetInit, "[OK] TorNetServerManager Init" );
            });

            tasks.AddTaskMainThread(async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.PlayerProfileInit, "[WAIT] PlayerProfile Init" );
                await PlayerProfile.Instance.ProfileInitTask;
                LogUtils.Info("LoadingTasks finished: ProfileInit");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.PlayerProfileInit, "[OK] PlayerProfile Init" );
            });

            tasks.AddTaskMainThread(async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.OizysInit, "[WAIT] OizysManager Init" );
                await Instance.OnlineSystemInitTask;
                LogUtils.Info("LoadingTasks finished: OnlineSystemInit");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.OizysInit, "[OK] OizysManager Init" );
            } );

            tasks.AddTaskMainThread( () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.TrackingManager, "[WAIT] TrackingManager Init" );
                // When there is no tracking manager instance, the null-conditional call skips Init
                // and the step still reports success.
                LegoTrackingManager.Instance?.Init();
                LogUtils.Info("LoadingTasks finished: TrackingManagerInit");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.TrackingManager, "[OK] TrackingManager Init" );
            } );

            tasks.AddTaskMainThread( async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.AgeGate, "[WAIT] AgeGate Check" );
                // This step finishes only when the returned task completes, so any age gate this
                // pushes holds back the remaining steps.
                await GSAgeGate.PushIfNeeded();
                LogUtils.Info("LoadingTasks finished: AgeGate Push");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.AgeGate, "[OK] AgeGate Check" );
            } );

            tasks.AddTaskMainThread(async () => 
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.DLCManagerInit, "[WAIT] DLCManager Init" );
                GaiaSystem gs = GetSystem<GaiaSystem>();
                GaiaSystem.ResponseCode responseCode;
                string response;
                // The service name depends on IsFedOnCloud: "federation" when it is true,
                // "pandora" otherwise. In the returned pair, Item1 is the response code and Item2
                // is the URL.
                if ( gs.IsFedOnCloud )
                {
                    var en = gs.GetEveServiceURL( "federation" );
                    responseCode = en.Item1;
                    response = en.Item2;
                }
                else
                {
                    var en = gs.GetEveServiceURL( "pandora" );
                    responseCode = en.Item1;
                    response = en.Item2;
                }

                // A failed lookup is only logged. Loading continues, and DLCManager.Initialize
                // receives response exactly as it was returned, which may be null or empty.
                if ( responseCode != GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL || string.IsNullOrEmpty( response ) )
                {
                    LogUtils.Error( "Pandora URL is not available after gaia is initialized!" );
                }

                await DLCManager.Instance.Initialize( response );
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.DLCManagerInit, "[OK] DLCManager Init" );
                Common.LogUtils.Info("LoadingTasks finished: DLCManager Init");
            } );

            tasks.AddTaskMainThread(async () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.OizysSocialInit, "[WAIT] OizysSocialInit" );
                await Instance.StartSocialInit();
                Common.LogUtils.Info("LoadingTasks finished: OizysManager StartSocialInit");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.OizysSocialInit, "[OK] OizysSocialInit" );
            } );

            tasks.AddTaskMainThread( () =>
            {
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.TutorialManagerInit, "[WAIT] TutorialManager Init" );
                TutorialManager.Instance.Init();
                Common.LogUtils.Info("LoadingTasks finished: TutorialManagerInit");
                ls.UpdateLoadingInfoText( LoadingScreenInfoType.TutorialManagerInit, "[OK] TutorialManager Init" );
            } );

            tasks.AddTaskMainThread( () =>
            {
                // This is the last step. It writes no loading-screen text, so no "[WAIT]" or
                // "[OK]" line appears for it.
                PNController.GetInstance().RegisterForPushNotifications();
                Common.LogUtils.Info("LoadingTasks finished: Register for push notifications");
            });

            return tasks;
        }

        /// <summary>
        /// This fetches the ban-message asset URL from Gaia, downloads that JSON, picks the text
        /// for the game language and queues a ban popup. If the URL request does not succeed,
        /// nothing is shown, even though the caller has already parked loading.
        /// </summary>
        private async void DisplayBanPopup()
        {
            GaiaRequest resp = await GetSystem<GaiaSystem>().GetAssetURLAsync( "ban_tool_custom_messages" );

            if ( resp.ResponseCode == GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL )
            {
                string url = resp.GetResponseStr();
                try
                {
                WebRequest req = WebRequest.Create( url );
                // GetResponse blocks the calling thread until the whole response has arrived.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                using ( var stream = response.GetResponseStream() )
                {
                    var oReader = new StreamReader( stream );
                    string jsonStr = oReader.ReadToEnd();

                    // Any exception from the download, the parse or the key lookups below lands in
                    // the catch, which only logs it, and no popup is pushed.
                    JToken json = JToken.Parse( jsonStr );
                    string languageCode = GetSystem<GaiaSystem>().GetGameLanguage();
                    BanMessagePopup popup = new BanMessagePopup()
                    {
                        Title = Game.Localization.ENTRY.BAN_TITLE,
                        Body = json["permission_removal_text"][languageCode].Value<string>()
                    };
                    popup.OnCustomerCareTapped += () => { GetSystem<IGBSystem>()?.ShowCustomerCare(); };
                    popup.PushQueued();
                    // This flag on the state manager is cleared only after the ban popup has been
                    // queued.
                    GameStateManager.Instance.mShouldShowCannotGoBack = false;
                }
                }
                catch ( System.Exception e )
                {
                    LogUtils.Error( "Ban message could not be loaded: " + e );
                }

            }

        }

        /// <summary>
        /// The popup has no close button, has a non-closeable overlay and has its buttons hidden,
        /// and it sits on the OverTutorial layer. Together with the endless await in the version
        /// step, nothing on screen lets the player continue.
        /// </summary>
        private void DisplayVersionStatusPopup()
        {
            LockedPopupController popupController = new LockedPopupController();
            popupController.CloseButtonVisible = false;
            popupController.IsOverlayCloseable = false;
            popupController.PushOnTop(null);
            popupController.SetTitle( Game.Localization.ENTRY.UPDATE_MANDATORY_TITLE );
            popupController.SetDescription( Game.Localization.ENTRY.UPDATE_MANDATORY_MESSAGE );
            popupController.SetLayer( UILayer.OverTutorial );
            popupController.SetButtonVisibility( false );
        }

        private void OnUpdateClicked()
        {
            GetSystem<IGBSystem>().ShowGameUpdateVersion(true);
        }

        /// <summary>
        /// Both blocking steps await this same source. It is never given a result here, so those
        /// awaits never finish.
        /// </summary>
        TaskCompletionSource<bool> eternal = new TaskCompletionSource<bool>();
    }
}
