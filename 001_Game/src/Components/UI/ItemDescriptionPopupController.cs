/*
 * Controls a centered popup that shows one store item's collectible art, title, description and
 * owned count. The view arrives through OnSetupView, which wires the close button, sets the
 * background border and fills the popup. Setting StoreId after that refills it, while an id passed
 * to the constructor is shown only once the view is set up. Closing calls PopIfTopmost, asserts
 * that it succeeded and plays a close sound.
 */
using System;
using Common;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.ItemDescription;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfItemDescriptionPopupView))]
    public class ItemDescriptionPopupController : PopupController
    {
        #region Data
        SwfItemDescriptionPopupView mView;
        string mStoreId;

        CloseButton CloseBtn => mView?.CloseBtn;
        #endregion

        #region Properties
        public string StoreId
        {
            get { return mStoreId; }
            set
            {
                // Only a changed id triggers a refresh, so assigning the same id again redraws
                // nothing.
                if (mStoreId != value)
                {
                    mStoreId = value;
                    UpdatePopup();
                }
            }
        }
        #endregion

        #region Constructor
        public ItemDescriptionPopupController() { }
        public ItemDescriptionPopupController(string storeId)
        {
            mStoreId = storeId;
        }
        #endregion

        #region Update
        public void UpdatePopup()
        {
            // Returns early until OnSetupView has stored the view, and for a null or empty id, so
            // nothing is drawn in those cases.
            if (mView == null)
                return;
            if (string.IsNullOrEmpty(mStoreId))
                return;

            var GD = GameDatabase.Instance;
            var PP = PlayerProfile.Instance;

            // Display collectible
            CollectibleClipUtils.SwapCollectibleClip(mView.Placeholder, mStoreId);

            // Display the Title and description 
            mView.TitleTF.SetText(GD.GetItemTitle(mStoreId));
            mView.DescriptionTF.SetText(GD.GetItemDescription(mStoreId));

            // Display how many of that item the player owns
            long owned;
            // ProfileXP has no inventory count here, so its owned value is the player's experience
            // total instead.
            if (mStoreId == "ProfileXP")
            {
                owned = PP.ProfileFieldsData.mExperience;
            }
            else if (mStoreId == "PaidHardCurrency")
            {
                owned = PP.InventoryData.ItemCount("HardCurrency"); // PaidHardCurrency -> "HardCurrency"
            }
            else
            {
                owned = PP.InventoryData.ItemCount(mStoreId);
            }
            
            // For example, an owned count of 12 gives the text "Owned 12".
            var ownedString = string.Format("Owned {0}", owned);
            mView.OwnedTF.SetText(ownedString);
        }
        #endregion

        #region Event Handlers
        protected override void OnSetupView(IUIView view)
        {
            // The view is stored before UpdatePopup runs below, so that call no longer returns
            // early and a constructor-supplied id gets displayed.
            mView = view as SwfItemDescriptionPopupView;
            
            // Set centering anchors
            mView.HAnchor = HorizontalAnchor.Center;
            mView.VAnchor = VerticalAnchor.Center;
            
            mView.OverlayCloseable = true;
            CloseBtn.ButtonTap += OnCloseClicked;

            mView.BG.Border = new SwfNineSlice.BorderParams
            {
                Top = 0.68f,
                Right = 0.48f,
                Bottom = 0.30f,
                Left = 0.48f
            };

            UpdatePopup();
            GameSoundManager.Instance.PlaySound("play_menu_popup");
        }

        /// <summary>
        /// The button event carries plain EventArgs, so it forwards to the touch handler with null
        /// arguments.
        /// </summary>
        void OnCloseClicked(object sender, EventArgs e) => OnCloseTapped(sender, null);
        void OnCloseTapped(object sender, TouchEventArgs e)
        {
            // Passing true to PopIfTopmost, then asserting that the pop happened.
            bool popped = PopIfTopmost(true);
            LogUtils.Assert(popped, "Unable to pop Item Description Popup.");
            mView.TouchTap -= OnCloseTapped;
            GameSoundManager.Instance.PlaySound("play_menu_close");
        }
        #endregion
    }
}
