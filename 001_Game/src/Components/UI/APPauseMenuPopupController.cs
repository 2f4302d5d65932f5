/*
 * Shows the in-battle pause popup. When its view is set up, it freezes action-phase time by
 * setting the pause multiplier to 0, and it sets the multiplier back to 1 when the view leaves the
 * stage. The view gets a title chosen by battle mode, the battle's goal description, an audio
 * toggle that mirrors the current mute state, and exit and close buttons. The popup does not mute
 * audio or end the battle itself. It raises OnAudioStateChangeRequested and OnExitMissionRequested
 * for its owner to act on.
 */
using System;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Game.Localization;
using Game.Utils;

using UserInterface;

using SwfInterface;
using SwfInterface.APPauseMenu;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfAPPauseMenuPopupView))]
    public class APPauseMenuPopupController : PopupController
    {
        private SwfAPPauseMenuPopupView mView;
        private BattleDefinition mDefinition;

        /// <summary>
        /// DescTF's layout as authored in the view, captured once in OnSetupView so SetupGoals
        /// always offsets from the original position rather than from one it has already shifted.
        /// </summary>
        private Rectangle mDefaultDescBounds;

        public event Action OnExitMissionRequested;
        /// <summary>
        /// Carries the new checkbox state, where true means audio on, because the checkbox starts
        /// as the inverse of IsMute.
        /// </summary>
        public event Action<bool> OnAudioStateChangeRequested;

        public APPauseMenuPopupController(BattleDefinition def)
        {
            LogUtils.Assert(def != null, "Bad battle definition passed.");
            mDefinition = def;
            SetTitle(mDefinition);
            SetupGoals(mDefinition);
        }

        #region View Setup

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfAPPauseMenuPopupView;
            mView.Anchor(HorizontalAnchor.Left);
            mView.Anchor(VerticalAnchor.Top);
            mView.OverlayCloseable = false;
            // Must be captured before SetupGoals below moves and narrows DescTF.
            mDefaultDescBounds = new Rectangle(mView.DescTF.X, mView.DescTF.Y, mView.DescTF.Width, mView.DescTF.Height);
            // Freezes action-phase time while the popup is open; SetupButtons hooks
            // RemovedFromStage to set it back to 1.
            ActionPhaseManager.Instance.GamePauseMultiplier = 0;

            SetupAudioToggle();
            SetupButtons();
            // Repeated from the constructor because both methods do nothing while mView is null.
            SetTitle(mDefinition);
            SetupGoals(mDefinition);
            GameSoundManager.Instance.PlaySound("play_igm_open");
        }

        // Sets the title   
        private void SetTitle(BattleDefinition def)
        {
            if (mView != null)
            {
                var loc = GameApplication.Instance.World.GetLocalization();
                BattleData battleData = ActionPhaseDataManager.Instance?.CurrentBattleData;
                var chapter = battleData?.ChapterIndex + 1;
                var missionNumber = battleData?.Chapter.BattleDefTemplates.IndexOf(def.TemplatePath) + 1;
                // PvP battles get a fixed arena title; any other mode shows the chapter mission
                // title filled with the battle name.
                if (ActionPhaseDataManager.Instance.CurrentType != ActionPhaseModeComponent.CampaignEventType.Pvp)
                {
                    mView.TitleTF.SetText(CAMPAIGNS.CHAPTER_MISSION_TITLE, def?.BattleName);
                }
                else
                {
                    mView.TitleTF.SetText(ENTRY.ARENA_BATTLE);
                }

                mView.TitleTF.VAlign = TextFormatVAlign.MIDDLE;
            }
        }

        // Sets the goal definitions
        private void SetupGoals(BattleDefinition def)
        {
            if (mView != null)
            {
                // Controls description box layout and visibility
                mView.Exclaimation.Visible = mDefinition.VictoryCondition != VictoryCondition.DefeatAllEnemies;
                // When the icon shows, the text box moves right and narrows by the icon's width so
                // its right edge stays put, e.g. default X 10, width 300 and icon width 40 give X
                // 50, width 260.
                mView.DescTF.Width = mView.Exclaimation.Visible ? mDefaultDescBounds.Width - mView.Exclaimation.Width : mDefaultDescBounds.Width;
                mView.DescTF.X = mView.Exclaimation.Visible ? mDefaultDescBounds.X + mView.Exclaimation.Width : mDefaultDescBounds.X;

                mView.DescTF.SetText(def?.DescriptionLoc);
            }
        }

        // Displays and sets up audio ON/OFF toggle
        private void SetupAudioToggle()
        {
            // Checked means audio on, so the initial state is the inverse of the mute flag.
            mView.AudioChk.SetCheckState(!GameSoundManager.Instance.IsMute, false);

            mView.AudioTitleTF.SetText(ENTRY.AUDIO);
            mView.AudioChk.On.TF.SetText(ENTRY.BUTTON_ON);
            mView.AudioChk.Off.TF.SetText(ENTRY.BUTTON_OFF);

            // The popup only forwards the new state; muting is left to whoever handles
            // OnAudioStateChangeRequested.
            mView.AudioChk.OnStateChanged += OnAudioStateChange;
        }

        // Buttons setup
        private void SetupButtons()
        {
            mView.Btn.ButtonTap += OnExitMission;
            mView.Btn.TF.SetText(Localization.ENTRY.BUTTON_EXIT_MISSION);

            // Tutorials can forbid leaving the battle through this button.
            mView.Btn.Disabled = TutorialManager.Instance.DisableAPQuit;

            mView.CloseBtn.ButtonTap += OnPopupClose;
            // Unpauses however the popup is dismissed, since this runs whenever the view leaves
            // the stage.
            mView.RemovedFromStage += (s, e) => ActionPhaseManager.Instance.GamePauseMultiplier = 1;
        }

        #endregion View Setup

        #region Event Handlers

        // Fires whenever the audio toggle is switched.
        private void OnAudioStateChange(SwfCheckBox sender, bool state)
        {
            OnAudioStateChangeRequested?.Invoke(state);
        }

        private void OnPopupClose(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_close");
            PopIfTopmost();
        }

        private void OnExitMission(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_exit_mission");
            // The pop is requested before listeners are told, so the exit handler runs after the
            // pause popup has been asked to close.
            PopIfTopmost();

            OnExitMissionRequested?.Invoke();
        }

        #endregion Event Handlers
    }
}
