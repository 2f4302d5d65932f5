/*
 * Describes the layout of an ability info popup as typed C# classes. SwfAPInfoPopupView is an
 * empty popup view, while AbilityPopupMovieClip and BasicPopupMovieClip each hold a title text
 * field, a backing nine-slice and a BackerBoundsMovieClip. The ability variant also adds a message
 * field and a cooldown container with its own count field. Every class here carries the same
 * SwfAsset path and none adds behaviour, so the nesting of the public fields is the only
 * structure.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class SwfAPInfoPopupView : PopupView
    {
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class BackerBoundsMovieClip : SwfMovieClip
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class CooldownContainerMovieClip : SwfMovieClip
    {
        public AbilityCooldownCountTextField CountTF;
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class AbilityPopupMovieClip : SwfMovieClip
    {
        /// <summary>
        /// The cooldown count field is reached through this container rather than directly on the
        /// popup.
        /// </summary>
        public CooldownContainerMovieClip Cooldown;
        public TitleTextField TitleTF;
        public MainTextField MessageTF;
        /// <summary>
        /// Three separately typed backer nine-slices sit side by side here;
        /// TransparentBackerNineSlice is also the short background type used by
        /// BasicPopupMovieClip.
        /// </summary>
        public AbilityBackerNineSlice ActiveBackgroundNS;
        public PassiveAbilityBackerNineSlice PassiveBackgroundNS;
        public TransparentBackerNineSlice SetBackgroundNS;
        public BackerBoundsMovieClip BgBounds;
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class BasicPopupMovieClip : SwfMovieClip
    {
        /// <summary>
        /// The basic popup's title is a MinifigNameTextField, not the TitleTextField type that the
        /// ability popup uses.
        /// </summary>
        public MinifigNameTextField TitleTF;
        public TransparentBackerNineSlice ShortBackgroundNS;
        public BackerBoundsMovieClip BgBounds;
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class AbilityBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class PassiveAbilityBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class TransparentBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class AbilityCooldownCountTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class MainTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class MinifigNameTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.APInfoPopupView
{
    [SwfAsset("Flash/APInfoPopup.swf")]
    public class TitleTextField : SwfTextfield
    {         
    }
}
