/*
 * Declares the typed part layout for the account-link popup. SwfAccountLinkPopupView derives from
 * PopupView and exposes its parts as public fields whose types are declared below. Those field
 * types nest into a containment tree: the view holds Profile, Profile holds SelectButton, and
 * SelectButton holds ExternalTextField. Most classes add no members of their own and only give a
 * part a distinct type. Some classes carry an SwfAsset attribute naming
 * Flash/AccountLinkPopup.swf, and others do not.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.AccountLink
{
    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class SwfAccountLinkPopupView : PopupView
    {
        /// <summary>
        /// TitleTF and InfoTF are given distinct text field types, although neither type adds
        /// members to SwfTextfield.
        /// </summary>
        public TitleTextField TitleTF;
        public InfoTextField InfoTF;

        /// <summary>
        /// ProfileA and ProfileB share the Profile type, so any member added to Profile appears on
        /// both.
        /// </summary>
        public Profile ProfileB;
        public Profile ProfileA;
        /// <summary>
        /// RelinkBtn uses the same SelectButton type as each Profile's Btn, so all three buttons
        /// expose the same TF member.
        /// </summary>
        public SelectButton RelinkBtn;
		
        /// <summary>
        /// PopupBG is typed BGNineSlice, which, unlike BackerNineSlice below, has no SwfAsset
        /// attribute.
        /// </summary>
        public BGNineSlice PopupBG;

    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class BackerNineSlice : SwfNineSlice
    {
    }

    public class BGNineSlice : SwfNineSlice
    {
    }

    public class ExternalTextField : SwfTextfield
    {
    }

    public class SelectButton : SwfButtonSimple
    {
        /// <summary>
        /// TF is the only member SelectButton adds to SwfButtonSimple, so changing its type affects
        /// RelinkBtn and both profile buttons at once.
        /// </summary>
        public ExternalTextField TF;
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class SelectButtonOffNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class SelectButtonOnNineSlice : SwfNineSlice
    {
    }

    //MOVIE CLIP BEGIN
    public class CurrencyPlaceholder : SwfMovieClip
    {
    }

    public class CurrentProfileTextField : SwfTextfield
    {
    }
    //MOVIE CLIP END

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class ButtonTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class GreenBGOffNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class GreenBGOnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class ProfileBackerNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class LockedBtnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class GenericNavyPressedNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class GenericNavyNineSlice : SwfNineSlice
    {
    }

    public class InfoTextField : SwfTextfield
    {
    }

    //MOVIE CLIP BEGIN
    public class Profile : SwfMovieClip
    {
        /// <summary>
        /// Each Profile brings its own select button, so the popup holds three SelectButton
        /// instances in total.
        /// </summary>
        public SelectButton Btn;
        public yellowbacker currentBacker;
        public CurrentProfileTextField CurrentProfileTF;
        /// <summary>
        /// SCPlaceholder and HCPlaceholder share the CurrencyPlaceholder type, declared above as a
        /// memberless SwfMovieClip.
        /// </summary>
        public CurrencyPlaceholder SCPlaceholder;
        public CurrencyPlaceholder HCPlaceholder;
        public ProfileNameTextField NameTF;
        /// <summary>
        /// LevelTF and AwesomenessTF share ProfileInfoTextField, while NameTF has its own
        /// ProfileNameTextField type.
        /// </summary>
        public ProfileInfoTextField LevelTF;
        public ProfileInfoTextField AwesomenessTF;
        /// <summary>
        /// SoftCurrencyTF and HardCurrencyTF share ProfileCurrencyTextField, so they can be handled
        /// through one type.
        /// </summary>
        public ProfileCurrencyTextField SoftCurrencyTF;
        public ProfileCurrencyTextField HardCurrencyTF;
    }
    //MOVIE CLIP END

    public class ProfileCurrencyTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class ProfileDescriptionTextField : SwfTextfield
    {
    }

    public class ProfileInfoTextField : SwfTextfield
    {
    }

    public class ProfileNameTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/AccountLinkPopup.swf")]
    public class SocialPlaceholder : SwfMovieClip
    {
    }

    public class TitleTextField : SwfTextfield
    {
    }

    //MOVIE CLIP BEGIN
    public class yellowbacker : SwfMovieClip
    {
    }
    //MOVIE CLIP END
}
