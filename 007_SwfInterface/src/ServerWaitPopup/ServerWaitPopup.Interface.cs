/*
 * Maps the server wait popup into three typed fields, a description text field, a title text field
 * and a background nine-slice, none of which has behaviour of its own.
 */
using UserInterface;

namespace SwfInterface.ServerWaitPopup
{
    [SwfAsset("Flash/ServerWaitPopup.swf")]
    public class SwfServerWaitPopupView : PopupView
    {
        public DescriptionTextField DescriptionTF;
        public TitleTextField TitleTF;
        public BGNineSlice BG;
    }
}

namespace SwfInterface.ServerWaitPopup
{
    public class BGNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.ServerWaitPopup
{
    public class DescriptionTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.ServerWaitPopup
{
    public class TitleTextField : SwfTextfield
    {         
    }
}
