/*
 * Binds an account relink popup with title and info text, two Profile clips and a relink button.
 * Each Profile carries its own select button plus name, description and current-profile text
 * fields. The popup therefore holds three SelectButton instances in all, each wrapping a
 * SelectButtonTextField.
 */
using UserInterface;

namespace SwfInterface.AccountRelink
{
    [SwfAsset("Flash/AccountRelinkPopup.swf")]
    public class SwfAccountRelinkPopupView : PopupView
    {
        public TitleTextField TitleTF;
        public InfoTextField InfoTF;

        /// <summary>
        /// Both profiles share the Profile type, so the same field names (Btn, NameTF,
        /// DescriptionTF and CurrentProfileTF) apply to either.
        /// </summary>
        public Profile ProfileB;
        public Profile ProfileA;
        public SelectButton RelinkBtn;
    }

    [SwfAsset("Flash/AccountRelinkPopup.swf")]
    public class BackerNineSlice : SwfNineSlice
    {
    }

    public class SelectButton : SwfButtonSimple
    {
        public SelectButtonTextField TF;
    }

    [SwfAsset("Flash/AccountRelinkPopup.swf")]
    public class SelectButtonOffNineSlice : SwfNineSlice
    {
    }
    
    [SwfAsset("Flash/AccountRelinkPopup.swf")]
    public class SelectButtonOnNineSlice : SwfNineSlice
    {
    }

    public class SelectButtonTextField : SwfTextfield
    {
    }

    public class CurrentProfileTextField : SwfTextfield
    {
    }

    public class InfoTextField : SwfTextfield
    {
    }

    public class Profile : SwfMovieClip
    {
        /// <summary>
        /// This Btn is the same SelectButton type as the popup's RelinkBtn, so code handling
        /// buttons must tell them apart by which field holds them.
        /// </summary>
        public SelectButton Btn;
        public ProfileNameTextField NameTF;
        public ProfileDescriptionTextField DescriptionTF;
        public CurrentProfileTextField CurrentProfileTF;
    }

    public class ProfileDescriptionTextField : SwfTextfield
    {
    }

    public class ProfileNameTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/AccountRelinkPopup.swf")]
    public class SocialPlaceholder : SwfMovieClip
    {
    }

    public class TitleTextField : SwfTextfield
    {
    }
}
