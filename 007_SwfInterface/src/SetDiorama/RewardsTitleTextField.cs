/*
 * Empty text field, tied to the SetDioramaHud SWF; RewardsListMovieClip holds one as TitleTF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class RewardsTitleTextField : SwfTextfield {}
}
