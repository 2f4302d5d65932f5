/*
 * Empty movie clip, tied to the SetDioramaHud SWF; XpProgressBar holds one as Ready.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class BarXpComplete : SwfMovieClip {}
}
