/*
 * Minifig card clip that gathers the busy tab, the unavailable, assigned and busy backgrounds, the
 * theme match banner, the level text and bubble, the stat bars, health, portrait and card overlay;
 * AssignmentMinifigButton holds it as MinifigCard.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class MinifigAssignmentCardMovieClip : SwfMovieClip
    {
        public BusyTabMovieClip BusyTab;
        public UnavailableBackgroundMovieClip BgUnavailable;
        public AssignedBackgroundMovieClip BgAssigned;
        public BusyBackgroundMovieClip BgBusy;
        public ThemeMatchMovieClip MatchContainer;
        public LevelTextField LevelTF;
        public AllStatBarsContainerMovieClip StatBars;
        public HealthContainerMovieClip HealthContainer;
        public LevelBackerMovieClip LevelBubble;
        public MinifigHeadMovieClip MinifigImage;
        public CardBackgroundMovieClip CardBackground;
    }
}
