/*
 * Maps a selection list popup into typed fields. The view holds a title, a scrollable
 * ItemSelectList and a background nine-slice, while ListItem describes one row with a text field
 * and an icon. No class adds behaviour.
 */
using UserInterface;

namespace SwfInterface.SelectListPopup
{
    [SwfAsset("Flash/SelectListPopup.swf")]
    public class SwfSelectListPopupView : PopupView
    {
        public TitleTextField TitleTF;
        public ItemSelectList ItemList;
        public PopupBackerNineSlice BG;
    }
}

namespace SwfInterface.SelectListPopup
{
    public class ItemSelectList : SwfScrollableList
    {         
    }
}

namespace SwfInterface.SelectListPopup
{
    [SwfAsset("Flash/SelectListPopup.swf")]
    public class ListItem : SwfMovieClip
    {
        /// <summary>
        /// TF and Icon are the row's only declared children; ListItemBG is a separate clip type
        /// that this row does not hold as a field.
        /// </summary>
        public ListItemTextField TF;
        public ListItemIcon Icon;
    }
}

namespace SwfInterface.SelectListPopup
{
    [SwfAsset("Flash/SelectListPopup.swf")]
    public class ListItemIcon : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SelectListPopup
{
    [SwfAsset("Flash/SelectListPopup.swf")]
    public class ListItemBG : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SelectListPopup
{
    [SwfAsset("Flash/SelectListPopup.swf")]
    public class ListItemTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SelectListPopup
{
    public class PopupBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SelectListPopup
{
    public class TitleTextField : SwfTextfield
    {         
    }
}
