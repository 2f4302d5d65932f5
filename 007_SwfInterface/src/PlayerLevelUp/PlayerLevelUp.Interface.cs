/*
 * Maps the player level-up popup into typed fields. The view directly holds a level element, three
 * content items, a reward point, three animated reward clips, a player icon and a level-up
 * element. Several of those wrap a single text field or placeholder child. Only some classes carry
 * the SwfAsset path, and no class adds behaviour.
 */
using UserInterface;

namespace SwfInterface.PlayerLevelUp
{
    [SwfAsset("Flash/PlayerLevelUpPopup.swf")]
    public class SwfPlayerLevelUpPopupView : PopupView
    {
        public PlayerLevelElement Level;
        /// <summary>
        /// Item0 to Item2 are three slots of the same type, and each reaches its text through
        /// ContentItem.TF.
        /// </summary>
        public ContentItem Item0;
        public ContentItem Item1;
        public ContentItem Item2;
        public RewardPoint RewardPoint;
        /// <summary>
        /// The reward fields are declared out of numeric order; each is a separate AnimatedItem
        /// told apart only by the number in its name.
        /// </summary>
        public AnimatedItem Reward1;
        public AnimatedItem Reward2;
        public AnimatedItem Reward0;
        public PlayerIconElement PlayerIcon;
        public LevelUpElement LevelUp;
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class AnimatedItem : SwfMovieClip
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class ContentItem : SwfMovieClip
    {
        public ContentItemTextField TF;
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class ContentItemTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    [SwfAsset("Flash/PlayerLevelUpPopup.swf")]
    public class DarkPurpleBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    [SwfAsset("Flash/PlayerLevelUpPopup.swf")]
    public class ItemModule : SwfMovieClip
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class LevelTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class LevelUpTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class PlayerLevelElement : SwfMovieClip
    {
        /// <summary>
        /// The level element exposes nothing but this text field.
        /// </summary>
        public LevelTextField TF;
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class PlayerPlaceholder : SwfMovieClip
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    [SwfAsset("Flash/PlayerLevelUpPopup.swf")]
    public class PlayerTitleBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class LevelUpElement : SwfMovieClip
    {
        public LevelUpTextField TF;
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class PlayerIconElement : SwfMovieClip
    {
        /// <summary>
        /// The icon element reaches its content only through this PlayerPlaceholder child.
        /// </summary>
        public PlayerPlaceholder Placeholder;
    }
}

namespace SwfInterface.PlayerLevelUp
{
    public class RewardPoint : SwfMovieClip
    {         
    }
}
