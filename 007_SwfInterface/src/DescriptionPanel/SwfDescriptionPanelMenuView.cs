/*
 * Lays out the Description panel as a MenuView root with title, tags and flavour text fields and a
 * lock icon.
 */
using UserInterface;

namespace SwfInterface.DescriptionPanel
{
    [SwfAsset("Flash/DescriptionPanel.swf")]
    public class SwfDescriptionPanelMenuView : MenuView
    {
        public DescriptionPanelTitleTextField TitleTF;

        public DescriptionPanelTagsTextField TagsTF;

        public LockedPanelIcon LockIcon;

        public DescriptionPanelFlavourTextField FlavourTF;
    }

    /// <summary>
    /// Held by no field of the view and carries no SwfAsset path.
    /// </summary>
    public class DetailsLandingNineSlice : SwfNineSlice {}

    public class LockedPanelIcon : SwfMovieClip {}

    public class DescriptionPanelFlavourTextField : SwfTextfield {}

    public class DescriptionPanelTagsTextField : SwfTextfield {}

    public class DescriptionPanelTitleTextField : SwfTextfield {}
}
