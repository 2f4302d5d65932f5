/*
 * Lets the player pick a guild logo from a decal list, a background colour and a border colour,
 * all indexed into the tables on GuildCreateMenuController. OnSetupView builds the decal list, two
 * matching grids of colour swatches and two selector squares. It applies the starting indexes by
 * calling the swatch tap handlers directly. SetIconData supplies those starting indexes and has to
 * run before setup for them to show. Taps update the chosen indexes and the preview tints, and
 * Save raises OnLogoConfirmed with the background, border and decal indexes without closing the
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UserInterface;
using SwfInterface;
using SwfInterface.GuildLogoCreator;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine;

namespace Game.Components.UI
{

    [AssociatedView(typeof(SwfGuildLogoCreatorPopupView))]

    public class GuildLogoCreatorPopupController : PopupController
    {
        private SwfGuildLogoCreatorPopupView mView;
        /// <summary>
        /// mBorderIndex and mBackerIndex only seed the first selection; the colours actually chosen
        /// are kept in BorderColorIndex and BackgroundColorIndex.
        /// </summary>
        private int mDecalIndex = 0;
        private int mBorderIndex = 0;
        private int mBackerIndex = 0;
        private int BorderColorIndex;
        private int BackgroundColorIndex;

        private List<ColorSwatch>   BackerSwatchList    = new List<ColorSwatch>();
        private List<ColorSwatch>   BorderSwatchList    = new List<ColorSwatch>();
        private SelectSquare        BackgroundSelector;
        private SelectSquare        BorderSelector;
        
        
        /// <summary>
        /// Arguments are background colour index, border colour index and decal index, in the same
        /// order SetIconData takes them.
        /// </summary>
        public event Action<int, int, int>  OnLogoConfirmed;

        public void UpdatePopup()
        {
            if (mView == null)
                return;

            var gameDatabase    = GameDatabase.Instance;
            var userProfile     = PlayerProfile.Instance;
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfGuildLogoCreatorPopupView;
            mView.HAnchor = HorizontalAnchor.CENTER;
            mView.VAnchor = VerticalAnchor.CENTER;
            mView.OverlayCloseable = true;
            mView.BG.Border = new SwfNineSlice.BorderParams() { Bottom = 0.3f, Top = 0.68f, Left = 0.48f, Right = 0.48f };
            mView.SaveBtn.ButtonTap += SaveBtn_ButtonTap;

            mView.TitleTF.SetText("Create Logo");
            mView.DecalTF.SetText("DECAL");
            mView.BackgroundTF.SetText("BACKGROUND");
            mView.BorderTF.SetText("BORDER");
            mView.SaveBtn.TF.SetText("OK!");

            BackerSwatchList.Clear();
            BorderSwatchList.Clear();

            var logoListLayout = new HorizontalLayout();
            logoListLayout.HSpacing = -50;
            mView.LogoList.Init(typeof(GuildLogoListItem), logoListLayout, true);
            mView.LogoList.OnItemTapped += LogoList_OnItemTapped;
            mView.LogoList.OnItemSet += LogoList_OnItemSet;
            // One entry per decal icon; the list calls OnItemSet to fill each entry from its index
            // into DecalIcons.
            mView.LogoList.List.ItemCount = GuildCreateMenuController.DecalIcons.Length;

            int rowCount = 0;
            for (int i = 0; i < GuildCreateMenuController.Colors.Length; i++)
            {
                // The row count goes up at i = 4, 8, 12 and so on, which gives four swatches per
                // row.
                rowCount += (i % 4 > 0 || i == 0 ? 0 : 1);

                var borderSwatch     = new ColorSwatch();
                uint color      = GuildCreateMenuController.Colors[i];
                UIUtils.Tint(borderSwatch, color, 100);
                mView.AddChild(borderSwatch);
                // Copied because the loop variable i is shared by every lambda and would read
                // Colors.Length after the loop; each copy made inside the body belongs to one
                // pass.
                int index       = i;
                borderSwatch.TouchTap += (sender, e) => BorderSwatch_TouchTap(index, borderSwatch);

                // For example, i = 5 puts the swatch in column 1 of row 1, at x = Width + 17 and y
                // = Height + 17 from the anchor. Both grids use the same offsets.
                float x = (i % 4) * (borderSwatch.Width + 17);
                float y = rowCount * (borderSwatch.Height + 17);


                borderSwatch.X = mView.BorderSwatchAnchor.X + x;
                borderSwatch.Y = mView.BorderSwatchAnchor.Y + y;
                BorderSwatchList.Add(borderSwatch);

                var swatch = new ColorSwatch();
                UIUtils.Tint(swatch, GuildCreateMenuController.Colors[i], 100);
                mView.AddChild(swatch);
                swatch.TouchTap += (sender, e) => BackgroundSwatch_TouchTap(index, swatch);


                swatch.X = mView.BackgroundSwatchAnchor.X + x;
                swatch.Y = mView.BackgroundSwatchAnchor.Y + y;
                BackerSwatchList.Add(swatch);
            }

            BackgroundSelector = new SelectSquare();
            BackgroundSelector.MouseEnabled = false;
            BackgroundSelector.Scale = new Vector3(0.7f, 0.7f, 1);
            mView.AddChild(BackgroundSelector);

            BorderSelector = new SelectSquare();
            BorderSelector.MouseEnabled = false;
            BorderSelector.Scale = new Vector3(0.7f, 0.7f, 1);
            mView.AddChild(BorderSelector);

            // Reuses the tap handlers to place the selectors and tints for the starting indexes,
            // which also plays the select sound. Indexes outside the Colors table throw here.
            BorderSwatch_TouchTap(mBorderIndex, BorderSwatchList[mBorderIndex]);
            BackgroundSwatch_TouchTap(mBackerIndex, BackerSwatchList[mBackerIndex]);

            string decalId = GuildCreateMenuController.DecalIcons[mDecalIndex];
            mView.Icon.SwapImage(UIUtils.GuildIconPath(decalId), UIUtils.MovieClipScaleMode.ConstrainAll);

            GameSoundManager.Instance.PlaySound("play_menu_popup");

            UpdatePopup();
        }

        private void LogoList_OnItemSet(MovieClip sender, int index)
        {
            var clip = sender as GuildLogoListItem;
            string iconId = GuildCreateMenuController.DecalIcons[index];
            clip.Image.SwapImage(UIUtils.GuildIconPath(iconId), UIUtils.MovieClipScaleMode.ConstrainAll);
            // The highlight is worked out from mDecalIndex every time an entry is filled, rather
            // than kept on the clip.
            clip.Selected.Visible = index == mDecalIndex;
        }

        private void LogoList_OnItemTapped(MovieClip sender, int index)
        {
            var selectedItem        = sender as GuildLogoListItem;
            // The entry for the previous choice may not be available, and then nothing is cleared;
            // OnItemSet sets the right highlight whenever that entry is filled again.
            GuildLogoListItem item  = mView.LogoList.GetItemAtDataIndex(mDecalIndex) as GuildLogoListItem;
            if (item != null)
                item.Selected.Visible = false;

            mDecalIndex = index;
            string decalId = GuildCreateMenuController.DecalIcons[mDecalIndex];
            mView.Icon.SwapImage(UIUtils.GuildIconPath(decalId), UIUtils.MovieClipScaleMode.ConstrainAll);
            selectedItem.Selected.Visible = true;

            GameSoundManager.Instance.PlaySound("play_menu_select");
        }

        private void SaveBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            OnLogoConfirmed?.Invoke(BackgroundColorIndex, BorderColorIndex, mDecalIndex);
        }

        public void SetIconData(int backerIndex, int borderIndex, int iconIndex)
        {
            mBackerIndex = backerIndex;
            mBorderIndex = borderIndex;
            mDecalIndex = iconIndex;
        }

        private void BorderSwatch_TouchTap(int colorIndex, ColorSwatch selectedColor)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            BorderColorIndex       = colorIndex;

            // The selector is shifted up and left by a quarter of its own size from the swatch's
            // origin. For example, a selector 100 wide sits 25 to the left of the swatch.
            BorderSelector.X = selectedColor.X - BorderSelector.Width / 4;
            BorderSelector.Y = selectedColor.Y - BorderSelector.Height / 4;
            UIUtils.Tint(mView.BorderTint, GuildCreateMenuController.Colors[BorderColorIndex], 100);
        }

        private void BackgroundSwatch_TouchTap(int colorIndex, ColorSwatch selectedColor)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            BackgroundColorIndex   = colorIndex;

            BackgroundSelector.X = selectedColor.X - BackgroundSelector.Width / 4;
            BackgroundSelector.Y = selectedColor.Y - BackgroundSelector.Height / 4;
            UIUtils.Tint(mView.BackgroundTint, GuildCreateMenuController.Colors[BackgroundColorIndex], 100);
        }
    }
}
