/*
 * Movie clip, tied to the SetDioramaHud SWF, exposing a RewardsList and a title text field.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class RewardsListMovieClip : SwfMovieClip
    {
        public RewardsList RewardsList;
        public RewardsTitleTextField TitleTF;
    }
}
