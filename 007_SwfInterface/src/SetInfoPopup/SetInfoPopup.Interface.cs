/*
 * Maps the set info popup into typed fields. The view holds confirm and close buttons, an ability
 * icon container, title, subtitle and description text fields, an item icon, a star strip and a
 * background nine-slice. The star strip nests seven StarContainer clips, each wrapping a
 * StarFillContainer, and the confirm button wraps its own text field. No class adds behaviour
 * beyond this nesting.
 */
using UserInterface;

namespace SwfInterface.SetInfoPopup
{
    [SwfAsset("Flash/SetInfoPopup.swf")]
    public class SwfSetInfoPopupView : PopupView
    {
        public ConfirmButton Btn;
        public AbilityIconContainer AbilityIcons;
        public DescriptionTextField DescriptionTF;
        public TitleTextField TitleTF;
        public ItemIcon Icon;
        /// <summary>
        /// Code that reaches the stars goes through Star1 to Star7 and then through each star's
        /// Fill child; there is no collection to loop over.
        /// </summary>
        public StarStrip Stars;
        public SubtitleTextField SubtitleTF;
        public CloseButton CloseBtn;
        public BGNineSlice BG;
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class AbilityIconContainer : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class AutoButtonTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class BGNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class CloseButton : SwfButtonSimple
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class ConfirmButton : SwfButtonSimple
    {
        /// <summary>
        /// The confirm button's label field is an AutoButtonTextField, while CloseButton declares
        /// no text field at all.
        /// </summary>
        public AutoButtonTextField TF;
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class DescriptionTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    [SwfAsset("Flash/SetInfoPopup.swf")]
    public class LockedBtnNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    [SwfAsset("Flash/SetInfoPopup.swf")]
    public class NavyBGOffNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    [SwfAsset("Flash/SetInfoPopup.swf")]
    public class NavyBGOnNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class StarContainer : SwfMovieClip
    {
        public StarFillContainer Fill;
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class StarFillContainer : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class StarStrip : SwfMovieClip
    {
        /// <summary>
        /// The seven stars are separate fields, so changing the star count means changing this
        /// class.
        /// </summary>
        public StarContainer Star1;
        public StarContainer Star2;
        public StarContainer Star3;
        public StarContainer Star4;
        public StarContainer Star5;
        public StarContainer Star6;
        public StarContainer Star7;
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class TitleTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class ItemIcon : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SetInfoPopup
{
    public class SubtitleTextField : SwfTextfield
    {         
    }
}
