/*
 * Shows a set's name, tags and flavour text in a side panel drawn over the HUD, anchored to the
 * right edge. Init adds the view to the overlay layer and leaves it hidden. SetData looks up the
 * set by store id, fills the title, rebuilds the tag clips and moves the flavour text below them.
 * Show and Hide only set alpha and IsVisible, whatever the animate flag, and run the callback at
 * once.
 */
namespace Game.Components.UI
{
    using Game.Utils;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.Collections.Generic;
    using Game.Components;
    using Game;
    using Ixtarex.Engine.UI.Layout;
    using System.Linq;
    using SwfInterface.DescriptionPanel;
    using UserInterface;

    public class SetDescriptionPanelController<T> : SidePanelControllerBase<T> where T : struct, IConvertible
    {
        private string mStoreId;
        private readonly SwfDescriptionPanelMenuView mView;
        private readonly List<TagClip> mTags = new List<TagClip>();

        public override T Type
        {
            get
            {
                // Boxing through object lets the enum value be cast to the generic T; the unboxing
                // throws at runtime if T is not compatible with PanelType.
                return (T)(object)SetDetailsMenuController.PanelType.Description;
            }
        }

        public SetDescriptionPanelController() : base()
        {
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfDescriptionPanelMenuView>();
        }

        public override void Init()
        {
            UIRootNode.Instance.AddToLayer(UserInterface.UILayer.OverHud, mView);
            // With mouse input off on the view and its children, the panel does not take clicks
            // meant for what lies beneath it.
            mView.MouseEnabled = mView.MouseChildren = false;

            SetupLayout();
            // Hide sets alpha to 0 and IsVisible to false, so the panel starts invisible until
            // Show is called.
            Hide(false);
        }

        public void SetupLayout()
        {
            mView.LegoAnchor(VerticalAnchor.MIDDLE);
            mView.LegoAnchor(HorizontalAnchor.RIGHT);
        }

        public override void SetData(string storeId)
        {
            mStoreId = storeId;

            SetItem item = GameDatabase.Instance.TryGetSetItem(storeId);
            mView.TitleTF.SetText(item.SetNameLoc);

            // Tags
            PopulateTags(item.GetTagsList());

            // The colour formats as "#f0c350" and is passed as a format argument to the localized
            // description.
            mView.FlavourTF.SetText(item.SetDescLoc, new object[]{"#" + 0xF0C350u.ToString("x")});

            mView.LockIcon.Visible = false;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            UIRootNode.Instance.RemoveFromLayer(UserInterface.UILayer.OverHud, mView);
        }

        public override void Hide(bool animate, Action callback = null)
        {
            mView.Alpha = 0;
            IsVisible = false;

            if (callback != null)
            {
                callback();
            }
        }

        public override void Show(bool animate, Action callback = null)
        {
            Rectangle viewport = UIRootNode.Instance.LocalViewport;

            // This keeps the right edge inside the inset; for example, viewport 1920, view 400 and
            // inset 20 give X 1500.
            mView.X = viewport.Width - mView.Width - LayoutUtils.GetInsets().Right;

            mView.Y = viewport.Height / 2 - mView.Height / 2;
            mView.Alpha = 1;

            IsVisible = true;

            if (callback != null)
            {
                callback();
            }
        }

        private void ClearGraphicalTags()
        {
            // Each old clip is removed from the view before the list is cleared, so repeated
            // SetData calls do not leave stale tags on screen.
            mTags.ForEach(tag => mView.RemoveChild(tag));
            mTags.Clear();
        }

        private void PopulateTags(List<string> tags)
        {
            ClearGraphicalTags();

            // Tags start 5 units below the title's rendered text height.
            float yPos = mView.TitleTF.Y + mView.TitleTF.RawTextField.TextHeight + 5;
            float tagsTFWidth = mView.TagsTF.Width;
            float xOffset = 0;

            // Looping over every TagTypes value groups the clips by type, in enum order.
            IEnumerable<TagUtils.TagData.TagTypes> types = Enum.GetValues(typeof(TagUtils.TagData.TagTypes)).Cast<TagUtils.TagData.TagTypes>();

            foreach (TagUtils.TagData.TagTypes type in types)
            {
                IEnumerable<TagUtils.TagData> tagsWithType = TagUtils.GetTagWithType(tags, type);

                foreach (TagUtils.TagData tagData in tagsWithType)
                {
                    if (tagData == null)
                        continue;

                    TagClip tagClip = TagUtils.CreateTag(tagData);
                    // This wraps to a new row; for example, with width 200, offset 150 and clip
                    // width 60, 210 > 200 sets offset 0 and moves y down by one clip height.
                    if (xOffset + tagClip.Width > tagsTFWidth)
                    {
                        xOffset = 0;
                        yPos += tagClip.Height;
                    }

                    tagClip.X = mView.TagsTF.X + xOffset;
                    tagClip.Y = yPos;
                    mView.AddChild(tagClip);
                    mTags.Add(tagClip);

                    xOffset += tagClip.Width + 5;
                }
            }

            // The first clip's height is used as the row height; with no tags, the flavour text
            // sits 5 below yPos.
            mView.FlavourTF.Y = yPos + (mTags.FirstOrDefault()?.Height ?? 0) + 5;
        }
    }
}
