/*
 * Empty movie clip, tied to the SetDioramaHud SWF; XpProgressBar holds one as bg.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class BarBackerMovieClip : SwfMovieClip {}
}
