/*
 * Movie clip, tied to the SetDioramaHud SWF, exposing a swappable icon and a KeyRewardBacker as
 * fields.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class RewardBubbleMovieClip : SwfMovieClip
    {
        public RewardSwappableMovieClip Icon;
        public KeyRewardBacker BG;
    }
}
