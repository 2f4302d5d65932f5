/*
 * Shows a two-minifig tutorial popup, with a store id and an animation for each side, and
 * IsRightMinifigTalking choosing the speaker. It then sets the localized text and ends at once.
 * Destroy removes the popup, and the step calls Destroy once its last action ends.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using Game.Components.UI;

namespace Game
{
    [Component("Tutorial/Action/TutorialDialogueBanter", false)]
    public class TutorialDialogueBanter : TutorialAction
    {
        public bool AnimateIn { get; set; } = false;

        [Choice("Minifigs")]
        public string LeftMinifigStoreId { get; set; } = string.Empty;
        public string LeftMinifigAnimation { get; set; } = "dialog";
        
        [Choice("Minifigs")]
        public string RightMinifigStoreId { get; set; } = string.Empty;
        public string RightMinifigAnimation { get; set; } = "dialog";
        public bool IsRightMinifigTalking { get; set; } = false;

        public HorizontalAnchor HorizontalAnchor { get; set; }
        public VerticalAnchor VerticalAnchor { get; set; }
        public string TextLocKey { get; set; }
        
        /// <summary>
        /// Lists the choices for both store id properties: an empty entry first, then the store ids
        /// in sorted order, so ids c and a give "", a, c. Add throws on a repeated or empty id.
        /// </summary>
        public Dictionary<string, string> Minifigs
        {
            get
            {
                var choices = new Dictionary<string, string>
                {
                    { "", "" }
                };

                var minifigs = GameDatabase.Instance.TryGetAllMinifigItems();
                var toSortList = new List<string>();

                foreach (var minifig in minifigs)
                {
                    toSortList.Add(minifig.StoreId);
                }
                toSortList.Sort();

                foreach (var id in toSortList)
                {
                    choices.Add(id, id);
                }

                return choices;
            }
        }

        public override void Destroy()
        {
            TutorialUIController.Instance?.TryDespawnTutorialPopup();
        }

        protected override void Create()
        {
            TutorialUIController tutController = TutorialUIController.Instance;

            if (tutController != null)
            {
                // An earlier popup is removed first, so only this banter is shown.
                tutController.TryDespawnTutorialPopup();
                tutController.SpawnTutorialPopup(LeftMinifigStoreId, LeftMinifigAnimation,
                    RightMinifigStoreId, RightMinifigAnimation, IsRightMinifigTalking,
                    HorizontalAnchor, VerticalAnchor, AnimateIn);
                tutController.SetText(TextLocKey);

                // Reached only when the controller exists; otherwise the step keeps waiting on
                // this action.
                EndAction();
            }
        }
    }

}
