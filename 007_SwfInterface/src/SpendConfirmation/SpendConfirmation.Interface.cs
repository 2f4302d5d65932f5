/*
 * Maps the spend confirmation popup into typed fields. The view holds wait, cancel, confirm and
 * close buttons, two timer containers, a refreshes container, title and description text fields, a
 * background nine-slice and a timer pane. Several member types are shared. WaitButton and
 * CancelButton are both GenericButton with a BottomButtonOffTextField label, TimerCon and
 * TopRefreshTimer are both TimerContainer, and TimerPane holds the same three child types as
 * TimerContainer. The file also declares button state containers, nine-slices and a deal text
 * field, some with the SwfAsset path and some without. No class adds behaviour of its own.
 */
using UserInterface;

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class SwfSpendConfirmationPopupView : PopupView
    {
        /// <summary>
        /// WaitButton and CancelButton share the GenericButton type, so a change to that class
        /// affects both buttons.
        /// </summary>
        public GenericButton WaitButton;
        /// <summary>
        /// TimerCon and TopRefreshTimer are two instances of the same TimerContainer type, each
        /// with its own clock icon and two text fields.
        /// </summary>
        public TimerContainer TimerCon;
        public TimerContainer TopRefreshTimer;
        /// <summary>
        /// Only ConfirmButton uses ButtonTextField for its label; the other two labelled buttons
        /// use BottomButtonOffTextField through GenericButton.
        /// </summary>
        public ConfirmButton ConfirmBtn;
        public GenericButton CancelButton;
        public CloseButton CloseBtn;
        public RefreshesContainer Refresh;
        public TitleTextField TitleTF;
        public DescriptionTextField DescTF;
        public BGNineSlice BG;
        /// <summary>
        /// TimerPane and TimerContainer are distinct types with the same child types (ClockIcon,
        /// RefreshesInTimeTextField and RefreshesInTextField), declared in a different order.
        /// </summary>
        public TimerPane TimePane;
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class CloseButton : SwfButtonSimple
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class ConfirmButton : SwfButtonSimple
    {
        public ButtonTextField TF;
    }
}

namespace SwfInterface.SpendConfirmation
{
    /// <summary>
    /// Button state clips come as container and nine-slice pairs for disabled, off and off-pressed,
    /// and each is tagged with the same asset path.
    /// </summary>
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class ButtonDisabledContainer : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class ButtonOffContainer : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class ButtonOffPressedContainer : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class GenericButton : SwfButtonSimple
    {
        public BottomButtonOffTextField TF;
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class ClockIcon : SwfMovieClip
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class DealOnTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class RefreshBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    /// <summary>
    /// RefreshesInTextField and RefreshesInTimeTextField are separate types, which lets TimerPane
    /// and TimerContainer each hold one of both.
    /// </summary>
    public class RefreshesInTextField : SwfTextfield
    {
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class RefreshesInTimeTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class BGNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class GreenBGOffNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class GreenBGOnNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class LockedBtnNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class ButtonOffNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class ButtonOffPressedNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    [SwfAsset("Flash/SpendConfirmationPopup.swf")]
    public class TextBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class ButtonTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class DescriptionTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class BottomButtonOffTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class TitleTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class TimerPane : SwfMovieClip
    {
        public ClockIcon Icon;
        public RefreshesInTimeTextField TimeTF;
        public RefreshesInTextField TF;
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class RefreshesContainer : SwfMovieClip
    {
        /// <summary>
        /// The refreshes container exposes only this one text field.
        /// </summary>
        public RefreshesRemainingTextField RefreshesRemainingTF;
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class RefreshesRemainingTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.SpendConfirmation
{
    public class TimerContainer : SwfMovieClip
    {
        public RefreshesInTimeTextField TimeTF;
        public ClockIcon Icon;
        public RefreshesInTextField TF;
    }
}
