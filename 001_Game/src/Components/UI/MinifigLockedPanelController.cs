/*
 * Shows a locked-item description panel, anchored on the right, for a minifig looked up by store
 * id. The view is created in the constructor, and Init adds it to the Tutorial layer and hides it.
 * SetData then fills in the title, the tag chips and the flavour text. Each title change moves the
 * lock icon to just past the title's text. Tag chips are laid out in rows under the title, and the
 * flavour text is pushed below them.
 */
using System;
using Game;
using Game.Utils;
using Common;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.DescriptionPanel;
using System.Linq;
using System.Collections.Generic;

namespace Game.Components.UI
{
    public class MinifigLockedPanelController<T> : SidePanelControllerBase<T>
        where T : struct, IConvertible
    {
        public override T Type
        {
            // The value is unboxed through object, so T must be exactly this enum type, or the
            // cast throws InvalidCastException.
            get { return (T)(object)MinifigDetailsMenuController.PanelType.Locked; }
        }

        protected SwfDescriptionPanelMenuView View { get; private set; }

        List<TagClip> mTags = new List<TagClip>();

        public MinifigLockedPanelController()
        {
            View = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfDescriptionPanelMenuView>();
        }

        public override void Init()
        {
            UIRootNode.Instance.AddToLayer(UILayer.Tutorial, View);

            SetupLayout();
            Hide(false);
        }

        public void SetupLayout()
        {
            LayoutUtils.LegoAnchor(View, VerticalAnchor.Middle);
            LayoutUtils.LegoAnchor(View, HorizontalAnchor.Right);
        }

        public override void SetData(string storeId)
        {
            MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(storeId);

            LogUtils.Assert(minifigItem != null, "Unable to get minifig item data from id " + storeId + ".");
            PopulateTags(minifigItem.Tags);

            View.LockIcon.Visible = true;
            // The handler is attached before SetText so that setting the title places the lock
            // icon.
            View.TitleTF.TextChanged += OnTitleTextChanged;

            View.TitleTF.SetText(minifigItem.MinifigNameLoc);
            // The format argument is the hex string of 0xffffff with a "#" prefix.
            View.FlavourTF.SetText(minifigItem.MinifigDescLoc, new object[1] { "#" + 0xffffff.ToString("x") });
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            UIRootNode.Instance.RemoveFromLayer(UILayer.Tutorial, View);
        }

        /// <summary>
        /// Both Hide and Show apply their changes at once and call the callback before returning.
        /// </summary>
        public override void Hide(bool animate, Action callback = null)
        {
            View.Alpha = 0;
            View.MouseEnabled = false;
            View.MouseChildren = false;
            IsVisible = false;

            if (callback != null) callback();
        }

        public override void Show(bool animate, Action callback = null)
        {
            Rectangle viewport = UIRootNode.Instance.LocalViewport;
            // Right-aligns the view inside the safe insets and centres it vertically. Example:
            // viewport 1000, view 300, right inset 20 gives X 680.
            View.X = viewport.Width - View.Width - LayoutUtils.GetInsets().Right;
            View.Y = (viewport.Height / 2) - (View.Height / 2);
            View.Alpha = 1;
            View.MouseEnabled = false;
            View.MouseChildren = false;
            IsVisible = true;

            if (callback != null) callback();
        }

        protected void OnTitleTextChanged(object sender, EventArgs args)
        {
            // Places the icon just past the end of the rendered title text.
            View.LockIcon.X = View.TitleTF.X + View.TitleTF.RawTextField.TextWidth + View.LockIcon.Width / 2;
            View.LockIcon.Y = View.TitleTF.Y + View.LockIcon.Height / 3;

            View.LockIcon.Visible = true;
        }

        bool IsMinifig(string storeId)
        {
            // Returns false when the database instance is null or has no minifig for the id.
            return GameDatabase.Instance?.TryGetMinifigItem(storeId) != null;
        }

        void ClearGraphicalTags()
        {
            // Removes the previous chips so repeated SetData calls do not stack old tags.
            mTags.ForEach(tag => View.RemoveChild(tag));
            mTags.Clear();
        }

        /// <summary>
        /// Walks the tag types in enum order, so chips are grouped by type. A chip wraps to a new
        /// row when it would pass the TagsTF width.
        /// </summary>
        public void PopulateTags(string[] tags)
        {
            ClearGraphicalTags();

            float yPos = View.TitleTF.Y + View.TitleTF.RawTextField.TextHeight + 5f;
            float maxWidth = View.TagsTF.Width;
            float currentWidth = 0;

            var tagTypes = Enum.GetValues(typeof(TagUtils.TagData.TagTypes)).Cast<TagUtils.TagData.TagTypes>();
            foreach (var tagType in tagTypes)
            {
                var tagDatas = TagUtils.GetTagWithType(tags, tagType);
                foreach (var tagData in tagDatas)
                {
                    if (tagData != null)
                    {
                        TagClip tag = TagUtils.CreateTag(tagData);

                        //check for wrapping...
                        if (currentWidth + tag.Width > maxWidth)
                        {
                            currentWidth = 0;
                            yPos += tag.Height;
                        }

                        tag.X = View.TagsTF.X + currentWidth;
                        tag.Y = yPos;
                        View.AddChild(tag);
                        mTags.Add(tag);

                        currentWidth += tag.Width + 5f;
                    }
                }
            }

            // Flavour text goes one row height below the last row, using the first chip's height.
            // With no chips it goes 5 below the title.
            View.FlavourTF.Y = yPos + (mTags.FirstOrDefault()?.Height ?? 0) + 5f;
        }
    }
}
