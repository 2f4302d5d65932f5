/*
 * Holds a tutorial step until the player taps the button with RequiredButtonUniqueId, optionally
 * hiding the back and home buttons meanwhile. Create subscribes to the button's tap and ends at
 * once if the button is not found. The tap handler unsubscribes and then ends the step.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using UserInterface;

namespace Game
{
    [Component("Tutorial/Action/RequireButtonPressToAdvance", false)]
    public class ReqiuireButtonPressToAdvanceAction : TutorialAction
    {
        public string RequiredButtonUniqueId { get; set; }
        public bool HideBackButton { get; set; }
        public bool HideHomeButton { get; set; }

        protected override void Create()
        {
            mTargetButton = UIUtils.GetButtonByUniqueId(RequiredButtonUniqueId);

            if (mTargetButton != null)
            {
                mTargetButton.ButtonTap += Button_ButtonTap;

                // Both flags are written together, so setting only HideBackButton also writes
                // false for home. The bar refresh then applies them.
                if (HideBackButton || HideHomeButton)
                {
                    TutorialManager.Instance.HideHomeButton = HideHomeButton;
                    TutorialManager.Instance.HideBackButton = HideBackButton;
                    Game.Components.UI.FreemiumBarController.Instance.RefreshTopButtonVisibility();
                }
            }
            else
            {
                EndAction();
            }
        }

        private void Button_ButtonTap(object sender, EventArgs e)
        {
            // Unsubscribing first stops a later tap from ending the action again.
            mTargetButton.ButtonTap -= Button_ButtonTap;
            EndAction();
        }

        public override void Destroy()
        {
            // Clears both flags whether or not this step set them.
            if (TutorialManager.Instance != null)
            {
                TutorialManager.Instance.HideHomeButton = false;
                TutorialManager.Instance.HideBackButton = false;
            }
        }

        private SwfButtonSimple mTargetButton = null;
    }
}
