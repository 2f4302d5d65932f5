/*
 * Describes the set details menu drawn from Flash/SetDetailsMenu.swf as nested clip classes. The
 * view holds an ability bar, a trivia bar and two arrow buttons, and the ability bar holds shard
 * info and its action buttons.
 */
using UserInterface;
using SwfInterface.MinifigDetailsMenu;

namespace SwfInterface.SetDetailsMenu
{
    /// <summary>
    /// The set details menu reuses the buttons, shard bar and star strip of the minifig details menu.
    /// </summary>
    [SwfAsset("Flash/SetDetailsMenu.swf")]
    public class SwfSetDetailsMenuView : MenuView
    {
        public AbilityBarContainer AbilityBar;
        public TriviaButtonContainer TriviaBar;
        public ArrowLeftButton ArrowLeft;
        public ArrowRightButton ArrowRight;
    }

    public class AbilityBarContainer : SwfMovieClip
    {
        public ShardInfo ShardInfo;
        public RankUpButton RankUpBtn;
        public ActivateButton ActivateBtn;
        public SmallFindButton FindBtn;
        /// <summary>
        /// The locked and unlocked ability buttons share one class, so each carries its own ability
        /// placeholder.
        /// </summary>
        public BuildShardButton LockedAbilityBtn;
        public BuildShardButton UnlockedAbilityBtn;
    }

    public class TriviaButtonContainer : SwfMovieClip
    {
        public TriviaButton TriviaBtn;
    }

    public class BuildShardButton : SwfButtonSimple
    {
        public AbilityPlaceholder Placeholder;
    }
}
