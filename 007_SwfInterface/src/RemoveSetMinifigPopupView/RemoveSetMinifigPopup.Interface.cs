/*
 * Maps the remove-set-minifig confirmation popup into typed fields. It holds a message text field
 * and two SwfButtonSimple subclasses for confirm and cancel, each with an mc_hitzone child of type
 * ButtonBoundsMovieClip. No class adds behaviour beyond these fields.
 */
using UserInterface;

namespace SwfInterface.RemoveSetMinifigPopupView
{
    [SwfAsset("Flash/RemoveSetMinifigPopup.swf")]
    public class SwfRemoveSetMinifigPopupView : PopupView
    {
        public MainTextField MessageTF;
        public ConfirmRemoveButton ConfirmBtn;
        public CancelRemoveButton CancelBtn;
    }
}

namespace SwfInterface.RemoveSetMinifigPopupView
{
    public class ButtonBoundsMovieClip : SwfMovieClip
    {         
    }
}

namespace SwfInterface.RemoveSetMinifigPopupView
{
    public class CancelRemoveButton : SwfButtonSimple
    {
        /// <summary>
        /// The confirm and cancel buttons declare the same mc_hitzone field with the same type, so
        /// the two classes differ only by name.
        /// </summary>
        public ButtonBoundsMovieClip mc_hitzone;
    }
}

namespace SwfInterface.RemoveSetMinifigPopupView
{
    public class ConfirmRemoveButton : SwfButtonSimple
    {
        public ButtonBoundsMovieClip mc_hitzone;
    }
}

namespace SwfInterface.RemoveSetMinifigPopupView
{
    [SwfAsset("Flash/RemoveSetMinifigPopup.swf")]
    public class BusyBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.RemoveSetMinifigPopupView
{
    [SwfAsset("Flash/RemoveSetMinifigPopup.swf")]
    public class PopupBackgroundNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.RemoveSetMinifigPopupView
{
    public class MainTextField : SwfTextfield
    {         
    }
}
