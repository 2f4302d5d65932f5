/*
 * Shows a centered popup that the overlay can close, with one list row per entry in the game
 * database's country list, and reports the country the user taps. OnSetupView wires the list. The
 * row-set handler fills each row's name and flag image by index. The tap handler plays a sound,
 * raises OnItemSelected for an in-range index, and then closes the popup if it is topmost.
 */
using System;
using Game.Components.UI.Data;
using Ixtarex.Engine;
using static Ixtarex.Engine.World;
using SwfInterface.SelectListPopup;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfSelectListPopupView))]
    public class SelectListPopupController : PopupController
    {
        private SwfSelectListPopupView mView = default;

        public event Action<GameDatabase.CountryCodeInfo> OnItemSelected;

        public SelectListPopupController() : base()
        {
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfSelectListPopupView;
            mView.HAnchor = Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center;
            mView.VAnchor = Ixtarex.Engine.UI.Layout.VerticalAnchor.Center;
            mView.OverlayCloseable = true;

            mView.BG.Border = new SwfInterface.SwfNineSlice.BorderParams
            {
                Bottom = 0.3f,
                Top = 0.68f,
                Left = 0.48f,
                Right = 0.48f
            };

            Ixtarex.Engine.UI.Layout.VerticalLayout layout = new Ixtarex.Engine.UI.Layout.VerticalLayout()
            {
                VSpacing = 0
            };

            GameSoundManager.Instance.PlaySound("play_menu_popup");

            mView.ItemList.Init(typeof(ListItem), layout, true);
            mView.ItemList.OnItemSet += ItemList_OnItemSet;
            // The row count comes from the database country count, and both handlers index that
            // same list.
            mView.ItemList.DataLength = GameDatabase.Instance.Countries.Count;
            mView.ItemList.OnItemTapped += ItemList_OnItemTapped;
        }

        private void ItemList_OnItemTapped(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");

            var countries = GameDatabase.Instance.Countries;

            // An index at or beyond the count raises no event, but the popup still closes below.
            if (index < countries.Count)
            {
                OnItemSelected?.Invoke(countries[index]);
            }

            PopIfTopmost();
        }

        private void ItemList_OnItemSet(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index)
        {
            // The cast relies on rows being created as ListItem by the Init call in OnSetupView.
            // The flag path is appended to a fixed folder prefix.
            var cell = sender as ListItem;

            var countries = GameDatabase.Instance.Countries;

            cell.TF.SetText(countries[index].Country);

            cell.Icon.SwapImage("Menus/images/countryflags/" + countries[index].FlagPath, UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);
        }
    }
}
