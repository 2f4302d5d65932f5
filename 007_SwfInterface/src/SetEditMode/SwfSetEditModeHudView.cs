/*
 * Declares the set edit mode view in Flash/SetEditMode.swf. Its fields are an InventoryList, which
 * derives from SwfScrollableList, plus a cancel button, a clear-all button and two arrow buttons.
 * RightArrowBtn and LeftArrowBtn share the ArrowButton type. ListItem holds one Placeholder clip
 * and is not a field of the view.
 */
using System.Collections.Generic;
using Common;
using UserInterface;

namespace SwfInterface.SetEditMode
{
    [SwfAsset("Flash/SetEditMode.swf")]
    public class SwfEditModeHudView : HudView
    {
        public InventoryList List;
        public CancelRemoveButton CancelBtn;
        public ClearAllButton ClearSetsBtn;
        public ArrowButton RightArrowBtn;
        public ArrowButton LeftArrowBtn;
    }

	public class ArrowButton : SwfButtonSimple { }

	[SwfAsset("Flash/SetEditMode.swf")]
	public class GreyButtonNineSlice : SwfNineSlice { }

	public class CancelRemoveButton : SwfButtonSimple { }

    public class ClearAllButton : SwfButtonSimple
    {
        /// <summary>
        /// ButtonTitleTextField here is this namespace's own type, distinct from the class of the
        /// same name in SetBuilding.
        /// </summary>
        public ButtonTitleTextField ButtonTitleTF;
    }

    public class InventoryList : SwfScrollableList { }

	[SwfAsset("Flash/SetEditMode.swf")]
	public class ListItem : SwfMovieClip
	{
        public Placeholder Placeholder;
	}

	[SwfAsset("Flash/SetEditMode.swf")]
	public class Placeholder : SwfMovieClip { }

    public class ButtonTitleTextField : SwfTextfield { }
}
