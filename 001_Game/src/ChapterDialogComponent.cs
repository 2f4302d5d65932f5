/*
 * Plays a chapter's dialogue sequence one entry at a time, advancing each time a touch ends.
 * OnPostStart collects the dialogue components under the "Dialogs" child once. TryBeginDialog
 * defers Begin while a popup is showing: it subscribes to the top popup's OnPop and checks again
 * when it closes. Begin runs only for a battle the current campaign chapter has not recorded as
 * complete. It installs an input hook and plays the first entry; End disposes the hook after the
 * last entry is dismissed.
 */
using System;
using System.Collections.Generic;
using lannelia;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public class ChapterDialogComponent : GameComponent
    {
        /// <summary>
        /// Index of the next dialog to play, advanced after each one starts and never reset.
        /// </summary>
        int mCurrentIndex = 0;
        TutorialAction mCurrentDialogue = null;
        List<TutorialAction> Dialogs;
        InputManager.InputHook TouchHook = null;
        bool touchBegan = false;
        bool IsInit = false;
        Game.Components.UI.PopupController mLastPopup = null;

        /// <summary>
        /// Looked up on the parent object each time it is read.
        /// </summary>
        public BattleDefinition BattleDefinition { get => this.GameObject.Parent.GetComponent<BattleDefinition>(); }


        public override void OnPostStart()
        {
            // Keeps the Dialogs list from being rebuilt if OnPostStart runs again.
            if (!IsInit)
            {
                Dialogs = new List<TutorialAction>();

                List<TutorialAction> DialogsChilds = GameObject.GetChildByName("Dialogs", false).GetComponents<TutorialAction>().ToList<TutorialAction>();

                foreach (TutorialAction dChild in DialogsChilds)
                {
                    if (dChild is TutorialDialogue || dChild is TutorialDialogueBanter)
                        Dialogs.Add(dChild);
                }

                IsInit = true;
            }
        }

        public void TryBeginDialog()
        {
            // Drops the subscription from the popup that just closed, so re-entry through OnPop
            // does not leave handlers behind.
            if (mLastPopup != null)
            {
                mLastPopup.OnPop -= TryBeginDialog;
                mLastPopup = null;
            }

            Game.Components.UI.UIPopupManager popupMgr = Game.Components.UI.UIPopupManager.Instance;

            if(popupMgr != null &&  popupMgr.ActivePopupCount > 0)
            {
                if (popupMgr.TopPopup is Game.Components.UI.AssemblePopupController)
                {
                    Game.Components.UI.AssemblePopupController popup = popupMgr.TopPopup as Game.Components.UI.AssemblePopupController;
                    
                    // Declared before assignment so the lambda can unsubscribe itself.
                    Action xHandler = null;
                    // Confirming the assemble popup removes the OnPop subscription too, so closing
                    // it by confirming does not start the dialog.
                    xHandler = () => 
                    {
                        popup.OnConfirm -= xHandler;
                        popup.OnPop -= this.TryBeginDialog;
                    };

                    popup.OnConfirm += xHandler;
                }


                (popupMgr.TopPopup as Game.Components.UI.PopupController).OnPop += this.TryBeginDialog;
                mLastPopup = popupMgr.TopPopup as Game.Components.UI.PopupController;
            }
            else
            {
                Begin();
            }
        }

        public void Begin()
        {
            GSCampaignMap currentMap = CampaignManagerComponent.Instance.CurrentCampaign;
            ChapterCompletionData chapterData = currentMap != null ? PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData(currentMap.CurrentCampaign.CampaignId, currentMap.CurrentChapterIndex) : null;

            // A null chapterData counts as not completed, so dialogs still play on a chapter with
            // no record.
            if (currentMap != null && (chapterData == null || !chapterData.IsBattleComplete(BattleDefinition.TemplatePath)))
            {
                // A later Begin continues from mCurrentIndex and does nothing once every dialog
                // has played.
                if (Dialogs.Any() && mCurrentIndex < Dialogs.Count)
                {
                    // Listens to UI and gamepad domains; OnTouch acts only on touchpad events.
                    TouchHook = new InputManager.InputHook(OnTouch, (uint)InputEvent.Domains.UI | (uint)InputEvent.Domains.GamePad, World);

                    PlayNextDialog();
                }
            }
        }

        private void End()
        {
            TouchHook?.Dispose();
            TouchHook = null;
        }

        void PlayNextDialog()
        {
            mCurrentDialogue = Dialogs[mCurrentIndex];

            if (mCurrentDialogue is TutorialDialogue || mCurrentDialogue is TutorialDialogueBanter)
            {
                mCurrentDialogue.StartAction();
            }

            // Incremented after starting, so it points at the next entry and OnTouch compares it
            // with Count to decide whether any remain.
            mCurrentIndex++;
        }

        private bool OnTouch(InputEvent e)
        {
           
            if (e is TouchPadEvent)
            {
                TouchPadEvent tpe = (e as TouchPadEvent);
               
                // Requires a touch to have begun before an end counts; the flag is never cleared
                // afterwards.
                if (tpe.type == InputManager.InputEventType.Touchpad_Began)
                    touchBegan = true;
                else if (tpe.type == InputManager.InputEventType.Touchpad_Ended && touchBegan)
                {
                    if (mCurrentDialogue != null)
                    {
                        // Removes the current dialog before the next one starts or the hook is
                        // disposed.
                        mCurrentDialogue.Destroy();

                        if (mCurrentIndex < Dialogs.Count)
                            PlayNextDialog();
                        else
                            End();
                    }
                }
            }
            // Returns true for every event, whether or not it was acted on.
            return true;
        }
    }

}
