/*
 * Queues actions until the connection is acceptable and runs the queue in order once it is. A
 * connection counts as acceptable when it exists and is either not mobile or the player has
 * allowed downloads over data. Each Update call flushes the queue when connectivity is acceptable
 * and shows or dismisses a blocking no-connection popup. When a connection exists but is mobile
 * only, a popup offers retry or continue, and continue turns on download over data in the
 * settings. Both popups set the game state manager's cannot-go-back flag, which is cleared when
 * they go away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Game.Components.UI;
using Ixtarex.Util;
using lannelia;
using UserInterface;

namespace Game
{
    /// <summary>
    /// Make sure that queued actions execute only when connectivity requirements allow it
    /// (e.g. data over WIFI in most cases).
    /// </summary>
    public class ConnectivityChecker
    {
        /// <summary>
        /// Actions wait here in the order they were added, and the list is emptied after each
        /// flush.
        /// </summary>
        private readonly List<Action> mScheduledActions = new List<Action>();
        /// <summary>
        /// Only mobile connectivity is treated as restricted here.
        /// </summary>
        private static readonly OnlineLibsUtilsSystem.ConnectivityType[] sRsestrictedConnectivityTypes = new []{ OnlineLibsUtilsSystem.ConnectivityType.MOBILE_CONNECTIVITY };
        
        private Game.Components.UI.DownloadWarningPopupController mWifiPopup;
        private LockedPopupController mNoConnectionPopup;
        
        /// <summary>
        /// Run the given action when connectivity is satisfied
        /// </summary>
        public void RunWhenConnected(Action action)
        {
            if (ConnectivityIsOk())
            {
                action();
            }
            else
            {
                // The action stays queued while a popup is shown and later runs from Update or
                // from a popup button.
                mScheduledActions.Add(action);
                // A connection that exists but is restricted gets the Wi-Fi popup, and no
                // connection at all gets the no-connection popup.
                if (HasConnection())
                {
                    ShowNoWifiPopup();
                }
                else
                {
                    ShowNoConnectionPopup();
                }
            }
        }

        public void Update()
        {
            if (ConnectivityIsOk())
            {
                RunScheduledTasks();
            }

            // Check if we should show the "No Connection" popup
            if (!HasConnection() &&
                !OizysManager.Instance.isNoFreeSpacePopupShown) //if we don't have 50MB of space, then don't show the no connection popup because it would block forever the user trying to delete stuff and there would be no way to retry the downloads
            {
                ShowNoConnectionPopup();
            }
            // Check if we should dismiss the popup if we restored connectivity
            else if (mNoConnectionPopup != null)
            {
                mNoConnectionPopup.PopIfTopmost(true);
                mNoConnectionPopup = null;
                GameStateManager.Instance.mShouldShowCannotGoBack = false;
            }
        }

        private void RunScheduledTasks()
        {
            if (mScheduledActions.Any())
            {
                // All queued actions run before the list is cleared, so each one runs once per
                // flush.
                mScheduledActions.ForEach(a => a());
                mScheduledActions.Clear();
            }
        }

        private void ShowNoConnectionPopup()
        {
            // Keeps at most one no-connection popup, since Update calls this on every pass while
            // offline.
            if (mNoConnectionPopup != null)
            {
                return;
            }
            // No popup is shown during the action phase, and later Update calls try again.
            if (GameStateManager.Instance.CurrentGameState is GSActionPhase)
            {
                return;
            }
            mNoConnectionPopup = LockedPopupController.SpawnNonDismissibleGeneric(Localization.ENTRY.CONNECTION_LOST_HEADER, Localization.ENTRY.CONNECTION_LOST_BODY);
            GameStateManager.Instance.mShouldShowCannotGoBack = true;
            LogUtils.Info("Showing No Connection Popup");
        }

        private void ShowNoWifiPopup()
        {
            if (mWifiPopup != null)
            {
                LogUtils.Error("DownloadWarningPopupController was not null before creating a new one");
                mWifiPopup.PopIfTopmost(true);
            }

            mWifiPopup = new DownloadWarningPopupController(UILayer.Popup);
            mWifiPopup.PushOnTop(new PopupPushParams(false) { RequiresOverlay = false });
            GameStateManager.Instance.mShouldShowCannotGoBack = true;
            LogUtils.Info("Showing No Wifi Popup");
            
            mWifiPopup.SetTitle(Localization.ENTRY.CONNECTIVITY_RESTRICTED_HEADER);
            mWifiPopup.SetDescription(Localization.ENTRY.CONNECTIVITY_RESTRICTED_BODY);
            // The two handlers are the only paths that clear mWifiPopup, so they must stay
            // attached.
            mWifiPopup.OnRetry += OnPopupRetry;
            mWifiPopup.OnContinue += OnPopupContinue;
        }

        private void OnPopupRetry()
        {
            // The field is cleared first, so a repeat popup from ShowNoWifiPopup below starts
            // fresh without the error log.
            mWifiPopup = null;
            LogUtils.Info("Wifi Popup retry tapped");
            GameStateManager.Instance.mShouldShowCannotGoBack = false;
            if (ConnectivityIsOk())
            {
                LogUtils.Info("Wifi Popup retry success");
                RunScheduledTasks();
            }
            else
            {
                ShowNoWifiPopup();
            }
        }

        private void OnPopupContinue()
        {
            mWifiPopup = null;
            GameStateManager.Instance.mShouldShowCannotGoBack = false;
            LogUtils.Info("No Wifi continue tapped");
            SettingsProfileData settingsData = PlayerProfile.Instance.SettingsProfileData;
            // Saving this choice makes ConnectivityIsOk ignore the connection type from now on.
            // The queued actions then run right away without rechecking connectivity.
            settingsData.DownloadOverData = true;
            settingsData.SendToServer();
            RunScheduledTasks();
        }

        private bool HasConnection() { return OnlineUtils.HasConnectivity(); }

        private bool ConnectivityIsOk()
        {
            // For example, on mobile with DownloadOverData off the result is false, and on Wi-Fi
            // or with the setting on it equals HasConnection.
            return (PlayerProfile.Instance.SettingsProfileData.DownloadOverData
                   || !sRsestrictedConnectivityTypes.Contains(OizysManager.GetSystem<OnlineLibsUtilsSystem>().GetConnectivityType()))
                   && HasConnection();
        }
    }
}
