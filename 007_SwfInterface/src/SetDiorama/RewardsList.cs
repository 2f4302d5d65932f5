/*
 * Empty scrollable list, tied to the SetDioramaHud SWF; RewardsListMovieClip holds one.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class RewardsList : SwfScrollableList {}
}
