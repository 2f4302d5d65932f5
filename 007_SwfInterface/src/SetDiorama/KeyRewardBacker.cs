/*
 * Empty movie clip, tied to the SetDioramaHud SWF; RewardBubbleMovieClip holds one as BG.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class KeyRewardBacker : SwfMovieClip {}
}
