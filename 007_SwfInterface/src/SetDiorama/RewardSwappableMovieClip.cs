/*
 * Empty movie clip; RewardBubbleMovieClip and RewardItemMovieClip each hold one as Icon.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class RewardSwappableMovieClip : SwfMovieClip {}
}
