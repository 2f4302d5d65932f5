/*
 * Fills the set-details trivia panel. SetData loads the set's trivia entries from GameDatabase and
 * sets the list length. It then calls SetBio, which writes the header (title, box image, set
 * number, piece count) and ends with FitListToAvailableSpace to place the divider, list and scroll
 * bar below that header. The list then calls OnListItemSet for each row it shows. That row is
 * drawn as unlocked or locked by comparing the player's rank for the set with the entry's required
 * rank.
 */
using Common;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.TriviaPanel;
using SwfInterface;
using System;
using System.Collections.Generic;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game.Components.UI
{
    public class SetTriviaPanelController<T> : TriviaPanelController<T>
        where T : struct, IConvertible
    {
        private List<SetTriviaItem> mListData;
        /// <summary>
        /// The cast through object turns the fixed panel-type value into the generic T.
        /// </summary>
        public override T Type => (T)(object)SetDetailsMenuController.PanelType.Trivia;

        // constructors

        public SetTriviaPanelController()
        {

        }

        protected override void FitListToAvailableSpace()
        {
            
            // Uses the loaded box image's height when that named child exists, otherwise the text
            // block's height. The divider sits 15 below it: SetInfo.Y 40, Icon.Y 10 and h 120 give
            // Divider.Y 185.
            float h = View.SetInfo.Icon.GetChildByName("LoadImageFromURI.Name")?.Height ?? View.SetInfo.TextContainer.Height;
            View.Divider.Y = View.SetInfo.Y + View.SetInfo.Icon.Y + h + 15f;

            // The list starts 10 below the divider and stops 24 above the background's bottom.
            // With the divider at 185 and height 2, t is 197; a background of 800 then gives h2 =
            // 800 - 221 = 579.
            var t = View.Divider.Y + View.Divider.Height + 10f;
            var h2 = View.BG.Height - (t + 24);

            Rectangle rect = List.OuterBounds;
            // Falls back to the outer bounds when the inner bounds are not valid yet.
            Rectangle innerBounds = List.List.InnerBounds.IsValid ? List.List.InnerBounds : List.OuterBounds;

            VerticalLayout l = new VerticalLayout();
            List.Y = t;

            // Init runs again on every fit, so DataLength is restored right after it; null data
            // gives zero rows.
            List.Init(typeof(InfoListItem), l, true);
            List.DataLength = mListData != null ? mListData.Count : 0;

            // The outer bounds, inner bounds, mask and scroll-bar track all get the same height,
            // so the visible area and the track match.
            rect.Height = h2;
            innerBounds.Height = h2;
            List.OuterBounds = rect;
            List.List.InnerBounds = innerBounds;
            List.GetMask().Height = h2;

            View.ScrollBar.BG.Height = h2;
            View.ScrollBar.Y = t;

            UpdateScrollBarHeight();
        }

        public override void SetData(string storeId)
        {
            // The store id is kept because IsTriviaUnlocked needs it later, from the row
            // callbacks.
            mStoreId = storeId;
            mListData = GetTrivia(mStoreId);

            List.ListPadding = new ListPadding(0, 10f);
            List.DataLength = mListData.Count;

            // SetBio finishes with FitListToAvailableSpace, so the list is sized from the header
            // that was just filled.
            SetBio(storeId);

            UpdateScrollBarHeight();
            // Puts the scroll thumb back at the top for the new set.
            UpdateScrollBarPosition(0);
        }

        protected override void SetupList()
        {
            VerticalLayout l = new VerticalLayout();

            List.Init(typeof(InfoListItem), l, true);

            List.OnItemSet += OnListItemSet;
            List.OnScroll += OnListScroll;
            List.OnIdle += OnListIdle;
        }

        protected void SetBio(string storeId)
        {
            SetItem setItem = GameDatabase.Instance.TryGetSetItem(storeId);
            View.TitleTF.SetText(setItem?.SetNameLoc);

            // The set number is shown as given rather than looked up as a localization key.
            View.SetInfo.TextContainer.SetNumTF.IsLocalized = false;

            // When the box image loads, its named child is moved to the icon's origin and the text
            // block is placed 15 to the right of it.
            if (View.SetInfo.Icon.SwapImage(setItem.GetBoxImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll))
            {
                var txt_obj = View.SetInfo.Icon.GetChildByName("LoadImageFromURI.Name");
                if (txt_obj != null)
                {
                    txt_obj.X = 0;
                    txt_obj.Y = 0;
                    View.SetInfo.TextContainer.X = View.SetInfo.Icon.X + txt_obj.Width + 15;
                }
            }

            View.SetInfo.TextContainer.SetNumTitleTF.SetText("Set No.");
            View.SetInfo.TextContainer.PiecesTitleTF.SetText("Pieces");

            View.SetInfo.TextContainer.SetNumTF.SetText(setItem.Number);
            View.SetInfo.TextContainer.PiecesTF.SetText(setItem.Pieces.ToString());

            FitListToAvailableSpace();
        }

        private void SetTrivia(InfoListItem target, SetTriviaItem data, int index)
        {
            target.DescTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_RESIZE;
            // Row numbers shown to the user start at 1, so index 0 displays as "1".
            target.IndexTF.SetText($"{index+1}");

            // An unlocked entry shows its real title and description at full opacity. A locked one
            // is drawn at half opacity with a placeholder title, the locked message and the lock
            // icon.
            if (IsTriviaUnlocked(mStoreId, data))
            {
                target.DescTF.Alpha = target.NumberIcon.Alpha = 1f;
                target.TitleTF.SetText(data.Title);
                target.DescTF.SetText(data.Description);
                target.Lock.Visible = false;
            }
            else
            {
                target.DescTF.Alpha = target.NumberIcon.Alpha = 0.5f;
                target.TitleTF.SetText("? ? ?");
                target.DescTF.SetText(data.LockedLoc);
                target.Lock.Visible = true;
            }
        }

        private bool IsTriviaUnlocked(string storeId, SetTriviaItem data)
        {
            LegoSetData owned = PlayerProfile.Instance?.LegoSetsProfileData?.GetLegoSetData(storeId);
            BitMask<TriviaConditions> conditions = new BitMask<TriviaConditions>();

            // Rank is the only condition. It is recorded only when the player has data for this
            // set, as true when the owned rank is at least the required rank (rank 3 against
            // required 2 is true). IsComplete then gives the result.
            if (owned != null) conditions.Set(TriviaConditions.Rank, owned.Rank >= data.RequiredRank);

            return conditions.IsComplete();
        }

        private List<SetTriviaItem> GetTrivia(string storeId)
        {
            SetItem item = GameDatabase.Instance.TryGetSetItem(storeId);

            // An unknown store id, or a set with no trivia, gives an empty list, so SetData's
            // Count is 0.
            return item?.Trivia ?? new List<SetTriviaItem>();
        }

        protected override void OnListItemSet(MovieClip sender, int index)
        {
            InfoListItem current = sender as InfoListItem;
            // The index comes from the list and is expected to be below the DataLength set from
            // mListData.
            SetTriviaItem data = mListData[index];
            SetTrivia(current, data, index);
        }

        private enum TriviaConditions
        {
            Rank
        }
    }
}
