/*
 * Pushes an infographic popup with a title, button text and infographic entries. It ends only when
 * the popup raises OnComplete, so its step waits until then.
 */
using System.Collections.Generic;
using Game.Components.UI;
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/TutorialPopUpAction", false)]
    public class TutorialPopUpAction : TutorialAction
    {
        public string ButtonText { get; set; } = "";
        public List<InfographicPopupController.InfographicData> InfographicDatas { get; set; } = new List<InfographicPopupController.InfographicData>();
        public string PopupTitle { get; set; }

        protected override void Create()
        {
            InfographicPopupController popupController = new InfographicPopupController(PopupTitle, ButtonText, InfographicDatas);
            popupController.OnComplete += () => EndAction();
            popupController.PushOnTop(null);
        }
        public override void Destroy()
        {
        }
    }
}
