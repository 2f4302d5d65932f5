/*
 * Reuses the minifig locked panel's view, layout and tag handling for a set, changing only the
 * panel type and the data lookup. SetData reads the set item and fills the same title, lock icon,
 * tags and flavour fields.
 */
using System;
using Game;
using Game.Components.UI;
using Common;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using SwfInterface.DescriptionPanel;
using System.Linq;

namespace Game.Components.UI
{
    public class SetLockedPanelController<T> : MinifigLockedPanelController<T>
        where T : struct, IConvertible
    {
        public override T Type
        {
            // As in the base class, T must be exactly this enum type for the unboxing cast to
            // succeed.
            get { return (T)(object)SetDetailsMenuController.PanelType.Locked; }
        }

        public override void SetData(string storeId)
        {
            SetItem setItem = GameDatabase.Instance.TryGetSetItem(storeId);

            LogUtils.Assert(setItem != null, "Unable to get minifig item data from id " + storeId + ".");

            View.LockIcon.Visible = true;
            View.TitleTF.TextChanged += OnTitleTextChanged;

            View.TitleTF.SetText(setItem.SetNameLoc);
            // Tags are laid out after the title text is set, so their Y uses this set's title
            // height.
            PopulateTags(setItem.GetTagsList().ToArray());
            // PopulateTags has already moved FlavourTF below the tags, so only its text is set
            // here.
            View.FlavourTF.SetText(setItem.SetDescLoc, new object[1] { "#" + 0xffffff.ToString("x") });
        }
    }
}
