/*
 * Decides what the Android back key does and carries it out. OnStart registers OnBackKeyPress as a
 * release listener for Key.Back on the world's input manager, and OnStop removes it. Each press is
 * first sorted by GetBackKeyState into one of three outcomes. OnBackKeyPress then either shows the
 * cannot-go-back notice, closes or handles the top popup in PopupBack, or steps back through the
 * game states in StateBack. The town square's quit popup calls back into ExitGame or
 * CancelExitGamePopup.
 */
using Ixtarex.Engine;
using lannelia;
using Game;
using Game.Components.UI;
using Game.Components.UI.Popups;
using static Ixtarex.Engine.Keyboard;
using System;
using Game.Components;

namespace Game
{
    // The controller for the android layover menus
    public sealed class BackKeyController : GameComponent
    {
        /// <summary>
        /// Listens for key release, not key press, so a held back key acts once, when it is let go.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            GameApplication.Instance.World.GetInputManager().AddKeyReleaseListener(OnBackKeyPress, Key.Back);
        }

        /// <summary>
        /// Removes the listener before base.OnStop, the reverse of the order used in OnStart.
        /// </summary>
        public override void OnStop()
        {
            GameApplication.Instance.World.GetInputManager().RemoveKeyReleaseListener(OnBackKeyPress, Key.Back);
            base.OnStop();
        }

        /// <summary>
        /// The three outcomes OnBackKeyPress switches on.
        /// </summary>
        public enum BackKeyType
        {
            CanNotGoBack,
            Popup,
            GameState
        }

        /// <summary>
        /// Without a popup manager, this returns CanNotGoBack in restricted mode and GameState
        /// otherwise.
        /// </summary>
        private BackKeyType GetBackKeyState()
        {
            // Restricted mode holds while the FourthPiptown tutorial is not completed, or a
            // tutorial is ready, or mShouldShowCannotGoBack has been set.
            if (!(TutorialManager.Instance.IsTutorialCompleted(TutorialType.FourthPiptown) && !TutorialManager.Instance.IsTutorialReady) ||
                GameStateManager.Instance.mShouldShowCannotGoBack == true)
            {
                if (UIPopupManager.Instance != null)
                {
                    UIPopupManager instance = UIPopupManager.Instance;
                    // In restricted mode only these three popup types may be closed by the back
                    // key; any other top popup, or none, gives CanNotGoBack.
                    if (instance.TopPopup != null &&
                        (instance.TopPopup.GetType() == typeof(APMinifigInfoPopupController) ||
                         instance.TopPopup.GetType() == typeof(BanMessagePopup) ||
                         instance.TopPopup.GetType() == typeof(APPauseMenuPopupController)))
                    {
                        return BackKeyType.Popup;
                    }
                }

                // Reached in restricted mode both when there is no popup and when the top popup is
                // not one of the allowed types.
                return BackKeyType.CanNotGoBack;
            }
            else
            {
                // Outside restricted mode, any open popup takes priority over leaving the current
                // game state.
                if (UIPopupManager.Instance != null)
                {
                    if (UIPopupManager.Instance.ActivePopupCount != 0)
                    {
                        return BackKeyType.Popup;
                    }
                }

                return BackKeyType.GameState;
            }
        }

        /// <summary>
        /// Acts only on the outcome from GetBackKeyState; a state outside the three cases does
        /// nothing.
        /// </summary>
        private void OnBackKeyPress()
        {
            BackKeyType backKeyState;
            // GetBackKeyState reads several singletons that may not exist yet; a
            // NullReferenceException from them makes the press do nothing.
            try
            {
                backKeyState = this.GetBackKeyState();
            }
            catch (NullReferenceException)
            {
                // If the game manager is not ready or the state machine contains nothing, just return
                return;
            }

            switch (backKeyState)
            {
                case BackKeyType.CanNotGoBack:
                    this.World.GetApplicationSystem<MenuManager>().ShowCannotGoBack();
                    break;
                case BackKeyType.Popup:
                    this.PopupBack();
                    break;
                case BackKeyType.GameState:
                    this.StateBack();

                    break;
            }
        }


        #region Back Key Methods

        //If there is a popup, we use pop()
        private void PopupBack()
        {
            UIPopupManager uiManager = UIPopupManager.Instance;
            GSSettings settingsGameState = GameStateManager.Instance.GetState<GSSettings>();
            GameStateManager gsManager = GameStateManager.Instance;

            // The branches are checked in order and the first match wins. A lost-connection popup
            // cannot be dismissed this way.
            if (uiManager.TopPopup.GetType() == typeof(ConnectionLostPopupController))
            {
                this.World.GetApplicationSystem<MenuManager>().ShowCannotGoBack();
            }
            else if (uiManager.TopPopup.GetType() == typeof(BanMessagePopup))
            {
                // When no such system is found, the null-conditional call below does nothing and
                // the ban popup stays open.
                IGBSystem igbSystem = OizysManager.GetSystem<IGBSystem>();
                igbSystem?.ShowCustomerCare();
            }
            else if (uiManager.TopPopup.GetType() == typeof(APMinifigInfoPopupController))
            {
                // Closes the info popup before the tutorial check, so the flag below only affects
                // the next press.
                uiManager.Pop();

                // During a tutorial this sets mShouldShowCannotGoBack, which puts GetBackKeyState
                // back into restricted mode.
                if (TutorialManager.Instance.IsTutorialActive)
                {
                    GameStateManager.Instance.mShouldShowCannotGoBack = true;
                }
            }
            else
            {
                // Both minifig flags are checked before the top popup's type. The casts below need
                // the top popup to be the matching controller, or they throw InvalidCastException.
                if (MinifigManagerComponent.Instance.mIsCompletable)
                {
                    RankUpPanelController<MinifigDetailsMenuController.PanelType> rankUpPanel = new RankUpPanelController<MinifigDetailsMenuController.PanelType>();
                    MinifigRankUpPopupController rankPopup = (MinifigRankUpPopupController)uiManager.TopPopup;
                    rankUpPanel.OnBackKeyPressed();
                    rankPopup.OnBackKeyPressed();
                }
                else if (MinifigManagerComponent.Instance.mIsGearUpCompletable)
                {
                    MinifigGearUpPopupController gearUpPopup = (MinifigGearUpPopupController)uiManager.TopPopup;
                    gearUpPopup.OnContinuePress(null);
                }
                else if (uiManager.TopPopup.GetType() == typeof(APPauseMenuPopupController))
                {
                    (gsManager.CurrentGameState as GSActionPhase)?.CloseAPPausePopup();
                }
                else if (uiManager.TopPopup.GetType() == typeof(APRewardsPopupController))
                {
                    APRewardsPopupController rewardsPopup = (APRewardsPopupController)uiManager.TopPopup;
                    rewardsPopup.ExitRewardsMenu(null, null);
                }
                else if (uiManager.TopPopup.GetType() == typeof(BattleRecapPopupController))
                {
                    APUIControllerComponent.Instance.OnBackKeyPressed();
                }
                else if (gsManager.CurrentGameState.GetType() == typeof(GSSettings) && settingsGameState.SettingsMenu.mGraphicSliderSettings.GetCurrentGOQualityIndex() != settingsGameState.SettingsMenu.mQualitySelected)
                {
                    // Pops the popup first, then resets the graphics settings. This runs only when
                    // the slider's quality index differs from mQualitySelected.
                    uiManager.Pop();
                    settingsGameState.SettingsMenu.SetupGraphicsSetting();
                }
                else if (uiManager.ActivePopupCount != 0)
                {
                    uiManager.Pop();
                }
            }
        }

        /// <summary>
        /// Plays the confirm sound before any branch, including the ones that refuse to go back.
        /// </summary>
        private void StateBack()
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            GameStateManager gsManager = GameStateManager.Instance;

            // Back is refused during transitions, the age gate, character dialogue, a camera tween
            // or a fade to black, so no state is popped mid-animation.
            if (gsManager.CurrentGameState.GetType() == typeof(GSTransition) ||
                gsManager.CurrentGameState.GetType() == typeof(GSAgeGate) ||
                gsManager.CurrentGameState.GetType() == typeof(GSCharacterDialogueMode) ||
                base.World.MainCamera.GameObject.GetComponent<DynamicTweenTransformAction>()?.GetTweening() == true ||
                FadeToBlackControllerComponent.Instance?.IsFadePlaying == true)
            {
                base.World.GetApplicationSystem<MenuManager>().ShowCannotGoBack();
            }
            else if (gsManager.CurrentGameState.GetType() == typeof(GSActionPhase))
            {
                ActionPhaseManager AP_Manager = ActionPhaseManager.Instance;

                // The pause popup opens only when the settings button is enabled and no ability
                // animation is running.
                if (AP_Manager.mCallSettingBtn == true && AP_Manager.mAnimateAbility == false)
                {
                    (gsManager.CurrentGameState as GSActionPhase)?.TrySpawnPausePopup();
                }
                else
                {
                    base.World.GetApplicationSystem<MenuManager>().ShowCannotGoBack();
                }
            }
            else if (gsManager.CurrentGameState.GetType() == typeof(GSGachaSequence))
            {
                GSGachaSequence gachaState = (GSGachaSequence)gsManager.CurrentGameState;
                GachaSequenceController gachaController = gachaState.GetController();

                // The first press is handled by the gacha controller. Once its mBackState is set,
                // the next press pops the gacha state itself.
                if (!gachaController.mBackState)
                {
                    gachaController.OnBackKeyPressed();
                }
                else
                {
                    gsManager.PopState();
                }
            }
            else if (gsManager.CurrentGameState.GetType() == typeof(GSTownSquare))
            {
                // A missing town square controller or a building animation blocks the quit prompt.
                if (TownSquareController.Instance == null || TownSquareController.Instance.GetIsAnimatingBuilding() == true)
                {
                    base.World.GetApplicationSystem<MenuManager>().ShowCannotGoBack();
                }
                else
                {
                    // The popup is pushed before its text and buttons are set. OK leads to
                    // ExitGame and Cancel leads to CancelExitGamePopup.
                    ConfirmationPopupController confirmationPopup = new ConfirmationPopupController();
                    confirmationPopup.PushOnTop(null);
                    confirmationPopup.SetDescription("Are you sure want to quit game?");
                    confirmationPopup.SetTitle("Quit Game");
                    confirmationPopup.SetConfirmButton(Localization.ENTRY.BUTTON_OK, ExitGame);
                    confirmationPopup.SetCancelButton(Localization.ENTRY.BUTTON_CANCEL, CancelExitGamePopup);
                }
            }
            else
            {
                // Any other state is popped off the state stack.
                if (gsManager.CurrentGameState.GetType() != typeof(GSActionPhase))
                {
                    gsManager.PopState();
                }
            }
        }

        /// <summary>
        /// Schedules local notifications before exiting the app, so they are created before the app
        /// closes.
        /// </summary>
        private void ExitGame()
        {
            PNController.GetInstance().CreateLocalPNs();
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            MenuManager menuManager = this.World.GetApplicationSystem<MenuManager>();
            menuManager.ExitApp();
        }

        /// <summary>
        /// Pops the top popup, which is the quit confirmation while it is showing.
        /// </summary>
        private void CancelExitGamePopup()
        {
            UIPopupManager.Instance.Pop();
        }


        #endregion
    }
}
