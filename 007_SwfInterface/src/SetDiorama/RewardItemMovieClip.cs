/*
 * Movie clip, tied to the SetDioramaHud SWF, whose only member is Icon, a
 * RewardSwappableMovieClip.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class RewardItemMovieClip : SwfMovieClip
    {
        public RewardSwappableMovieClip Icon;
    }
}
