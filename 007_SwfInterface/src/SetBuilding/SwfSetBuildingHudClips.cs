/*
 * Declares clip classes from Flash/SetBuilding.swf; all are marked with SwfAsset, and none is a
 * HudView subclass. ButtonFull nests ButtonAnimation, which nests ContinueButton and its title
 * text field. SkipButton, TitleContainer and InstructionMovieClip each wrap a single text field.
 * The remaining classes are bare state containers and nine-slices with no fields.
 */
using Common;
using UserInterface;

namespace SwfInterface.SetBuilding
{
    [SwfAsset("Flash/SetBuilding.swf")]
    public class TitleContainer : SwfMovieClip
    {
        public TitleTextField TitleTF;
    }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ContinueButton : SwfButtonSimple
    {
        public ButtonTitleTextField TF;
    }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonAnimation : SwfMovieClip
    {
        /// <summary>
        /// ContinueBtn sits two levels below ButtonFull and is reached as Animation.ContinueBtn.
        /// </summary>
        public ContinueButton ContinueBtn;
    }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonFull : SwfMovieClip
    {
        public ButtonAnimation Animation;
    }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class SkipButton : SwfButtonSimple
    {
        /// <summary>
        /// SkipButton uses StandardButtonTextField while ContinueButton uses ButtonTitleTextField,
        /// so the two button labels have different types.
        /// </summary>
        public StandardButtonTextField TF;
    }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class StandardButtonDisabledStateContainer : SwfMovieClip {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class StandardButtonOffStateContainer : SwfMovieClip { }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class StandardButtonOnStateContainer : SwfMovieClip { }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonOnNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class StandardButtonTextField : SwfTextfield {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class InfoTextField : SwfTextfield {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class InstructionTextField : SwfTextfield {}

    [SwfAsset("Flash/SetBuilding.swf")]
    public class InstructionMovieClip : SwfMovieClip
    {
        public InstructionTextField TF;
    }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonGreenNineSlice : SwfNineSlice { }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonGreenPressNineSlice : SwfNineSlice { }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class ButtonTitleTextField : SwfTextfield { }

    [SwfAsset("Flash/SetBuilding.swf")]
    public class TitleTextField : SwfTextfield { }
}
