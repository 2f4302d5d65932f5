/*
 * Shows a one-minifig tutorial popup with localized text, replacing any popup already up, and ends
 * at once. Destroy removes the popup, and the step calls Destroy once its last action ends, so the
 * popup stays only while another action in the step is still running.
 */
using System;
using System.Collections.Generic;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;

namespace Game
{
    [Component("Tutorial/Action/TutorialDialogue", false)]
    public class TutorialDialogue : TutorialAction
    {
        public bool AnimateIn { get; set; } = false;
        [Choice("Minifigs")]
        public string MinifigStoreId { get; set; } = string.Empty;
        public string MinifigAnimation { get; set; } = "dialog";

        public HorizontalAnchor HorizontalAnchor { get; set; }
        public VerticalAnchor VerticalAnchor { get; set; }
        public string TextLocKey { get; set; }
        /// <summary>
        /// Lists the choices for MinifigStoreId: an empty entry plus every store id. Add throws if
        /// a store id repeats or is empty, since the empty key is already taken.
        /// </summary>
        public Dictionary<string, string> Minifigs
        {
            get
            {
                var choices = new Dictionary<string, string>();
                choices.Add("", "");
                var minifigs = GameDatabase.Instance.TryGetAllMinifigItems();
                foreach (var minifig in minifigs)
                {
                    choices.Add(minifig.StoreId, minifig.StoreId);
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
                tutController.TryDespawnTutorialPopup();
                tutController.SpawnTutorialPopup(MinifigStoreId, MinifigAnimation, HorizontalAnchor,VerticalAnchor, AnimateIn);
                tutController.SetText(TextLocKey);

                // With no UI controller, Create skips EndAction and the step keeps waiting on this
                // action.
                EndAction();
            }
        }
    }

}
